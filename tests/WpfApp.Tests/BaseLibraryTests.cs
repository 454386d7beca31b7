/*
 * Tests for the base library's frame packing and CRCs, value cells that notify on change, DSP
 * parameter objects, and config file storage. Each test builds its own objects, and the config
 * test writes to its own temporary folder, so no state carries over between tests. Several tests
 * capture a cell before a copy or reset and then check that the same instance is still in place,
 * so bindings to the old cell keep working.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Tiger.bas.Core;
using Tiger.bas.DspParams;
using Tiger.bas.Helper;
using Tiger.bas.NetData;
using WpfApp.Configuration;
using WpfApp.NetData;
using Xunit;

namespace WpfApp.Tests
{
    public class DataPackTests
    {
        [Fact]
        public void FrameSurvivesRoundTripWithCrcOverItsFirst62Bytes()
        {
            // By the asserts below, the 64-byte frame holds head at offset 0, cmd_type at 1, the
            // 57-byte payload from 5, and crc16 in the last two bytes, 62 and 63.
            Protocal.data_packet packet = new Protocal.data_packet(0)
            {
                head = (byte)'U',
                cmd_type = 14,
                packet_length = 3,
                payload = new byte[57]
            };
            packet.payload[0] = 0xAB;
            byte[] bytes = packet.ToBytes();
            // The CRC covers only the first 62 bytes (64 - 2), so the crc16 field lies outside its
            // range. The frame is serialized again so the new value lands in bytes 62-63.
            packet.crc16 = DataPack.CalCRC16(bytes, (ushort)(bytes.Length - 2));
            bytes = packet.ToBytes();

            Assert.Equal(64, bytes.Length);
            Assert.Equal((byte)'U', bytes[0]);
            Assert.Equal(14, BitConverter.ToUInt16(bytes, 1));
            Assert.Equal(0xAB, bytes[5]);
            Protocal.data_packet back = (Protocal.data_packet)DataPack.ToStruct(bytes, typeof(Protocal.data_packet));
            Assert.Equal(packet.crc16, back.crc16);
            // Recomputing over the final bytes gives the stored value, which shows that writing
            // crc16 did not change the covered range.
            Assert.Equal(DataPack.CalCRC16(bytes, 62), BitConverter.ToUInt16(bytes, 62));
        }

        [Fact]
        public void NestedStructArraysSurviveRoundTrip()
        {
            // The buffer is sized from the marshalled struct itself, so every byte maps to a
            // field. Seed 7 keeps the random contents the same on every run.
            byte[] bytes = new byte[Marshal.SizeOf(typeof(Protocal.audio_db_t))];
            new Random(7).NextBytes(bytes);
            object preset = DataPack.ToStruct(bytes, typeof(Protocal.audio_db_t));
            // Every byte, including those in nested arrays, must come back unchanged after
            // ToStruct and ToBytes.
            Assert.Equal(bytes, preset.ToBytes());
        }

        [Fact]
        public void CrcsMatchTheirStandardCheckValues()
        {
            // "123456789" is the usual CRC check string: 0x4B37 is the CRC-16/MODBUS result for
            // it, and 0xCBF43926 the standard CRC-32 result.
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0x4B37, DataPack.CalCRC16(check, (ushort)check.Length));
            Assert.Equal(0xCBF43926u, DataPack.CalCrc32(check, (uint)check.Length));
        }
    }

    public class NotifyValueTests
    {
        [Fact]
        public void RaisesOncePerChangeWithItselfAsSender()
        {
            NotifyValue<int> cell = new NotifyValue<int>(min: -10, max: 10, value: 0);
            List<object> senders = new List<object>();
            cell.PropertyChanged += (s, e) => senders.Add(s);

            cell.Value = 5;
            // Setting the same value again must not raise an event, so three assignments give two
            // events.
            cell.Value = 5;
            cell.Value = -3;

            Assert.Equal(2, senders.Count);
            Assert.All(senders, s => Assert.Same(cell, s));
        }
    }

    public class BaseParamTests
    {
        [Fact]
        public void SetParamValueCopiesIntoExistingCellsAndFires()
        {
            Equalizer_P target = new Equalizer_P();
            // The cell is captured before the copy, so Assert.Same can prove that SetParamValue
            // writes into it and does not replace it.
            NotifyValue<int> gain = target.EQFilter[3].Gain;
            int fired = 0;
            gain.PropertyChanged += (s, e) => fired++;

            Equalizer_P src = new Equalizer_P();
            src.EQFilter[3].Gain.Value = 42;
            src.EQFilter[3].SubType.Value = Topo_S.EqFilterType.HighShelf;
            target.SetParamValue(src);

            Assert.Same(gain, target.EQFilter[3].Gain);
            Assert.Equal(42, gain.Value);
            Assert.Equal(1, fired);
            Assert.Equal(Topo_S.EqFilterType.HighShelf, target.EQFilter[3].SubType.Value);

            // InitParam must also reset in place: the value goes back to 0 and raises a second
            // event (fired = 2).
            target.InitParam();
            Assert.Same(gain, target.EQFilter[3].Gain);
            Assert.Equal(0, gain.Value);
            Assert.Equal(2, fired);
        }

        [Fact]
        public void InitParamMakesMaxSectionBands()
        {
            // MaxSection decides how many bands InitParam builds; here 10 gives 10 EQFilter
            // entries.
            Equalizer_P eq = new Equalizer_P { MaxSection = 10 };
            eq.InitParam();
            Assert.Equal(10, eq.EQFilter.Count);
        }

        [Fact]
        public void CloneIsDeep()
        {
            XOVER xover = new XOVER();
            xover.HighCorner.Freq.Value = 12345;
            Mixer mixer = new Mixer();
            mixer.MixMatrix[2, 5].Value = true;

            XOVER xoverCopy = (XOVER)xover.Clone();
            Mixer mixerCopy = (Mixer)mixer.Clone();
            // The originals change after cloning, so the copies only keep 12345 and true if Clone
            // copied the nested cells.
            xover.HighCorner.Freq.Value = 1;
            mixer.MixMatrix[2, 5].Value = false;

            Assert.NotSame(xover.HighCorner, xoverCopy.HighCorner);
            Assert.Equal(12345u, xoverCopy.HighCorner.Freq.Value);
            Assert.True(mixerCopy.MixMatrix[2, 5].Value);
            // Only [2,5] was set, so [5,2] staying false shows the matrix is not treated as
            // symmetric.
            Assert.False(mixerCopy.MixMatrix[5, 2].Value);
        }

        [Fact]
        public void FilterKeepsQAndBandwidthInStep()
        {
            Filter filter = (Filter)new Filter().Clone();
            // Q_Value counts Q in ten-thousandths and QValue counts bandwidth in hundredths of an
            // octave: Q 4.3128 matches about 0.33 octave.
            filter.Q_Value.Value = 43128; // Q 4.3128 = 1/3 octave
            Assert.Equal(33, filter.QValue.Value);
            // Q_Value keeps 43128 and is not recomputed from the rounded 33, so the two properties
            // do not loop on each other.
            Assert.Equal(43128, filter.Q_Value.Value);

            filter.QValue.Value = 200; // 2 octaves from the device
            // Two octaves gives Q = 2 / (4 - 1) = 0.6667, stored as 6667.
            Assert.Equal(6667, filter.Q_Value.Value);
            Assert.Equal(200, filter.QValue.Value);
        }
    }

    public class ConfigFileTests
    {
        [Fact]
        public void SysConfigIsWrittenAndReadBack()
        {
            // The Guid subfolder does not exist yet, so the test also relies on SaveConfig
            // creating it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Tiger.sys.xml");
            SysConfig config = new SysConfig { Language = "en-US", IsBright = true, DevMainVersion = "1.2.3.4" };
            ConfigFile.SaveConfig(config, path);

            SysConfig back = ConfigFile.ReadConfig<SysConfig>(path);
            Assert.Equal("en-US", back.Language);
            Assert.True(back.IsBright);
            Assert.Equal("1.2.3.4", back.DevMainVersion);
        }
    }
}
