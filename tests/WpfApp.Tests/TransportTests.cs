/*
 * Sends real frames through the UDP layer and DevManager to a device process on loopback, and
 * reads the replies from DevManager's message log. The constructor picks a free port, starts the
 * process and waits for its first output line. Then it starts UDP and DevManager's loop, with a
 * handler that queues log entries whose first field is "0". Next takes entries from that queue
 * until one matches a command and parses its hex bytes back into a frame. Dispose unhooks the
 * handler, ends the loop, closes UDP and kills the process.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Tiger.bas.Core;
using WpfApp.NetData;
using Xunit;
using static WpfApp.NetData.Protocal;

// Mono loads assemblies unreliably from tests running in parallel: run them one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WpfApp.Tests
{
    /// <summary>
    /// The program's UDP layer and DevManager against the device stand-in (stubs/DspDevice) on 127.0.0.1.
    /// </summary>
    public class TransportTests : IDisposable
    {
        private readonly Process device;
        private readonly BlockingCollection<string[]> received = new BlockingCollection<string[]>();
        private readonly EventHandler logHandler;
        private static readonly IPAddress Local = IPAddress.Loopback;

        public TransportTests()
        {
            int port;
            // Binding to port 0 lets the OS choose a free port. The probe is disposed at once so
            // the device can bind that port.
            using (UdpClient probe = new UdpClient(new IPEndPoint(Local, 0)))
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DspDevice.exe");
            // Under Mono the exe is run through the mono launcher, with the exe path as the first
            // argument before the port.
            bool mono = Type.GetType("Mono.Runtime") != null;
            device = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The first line the device prints is used as a ready signal, so no frame is sent
            // before it listens.
            device.StandardOutput.ReadLine();

            UDP.Start(port, "127.0.0.1");
            DevManager.IsShowMsgLog = true;
            // The handler gets each log entry as a string array in the sender slot. By its use in
            // Next, field 1 is the peer address, field 2 the command name and field 3 the frame as
            // space-separated hex.
            logHandler = (s, e) => { string[] log = (string[])s; if (log[0] == "0") received.Add(log); };
            DevManager.TestSearchEventHandler += logHandler;
            DevManager.Run(null);
        }

        public void Dispose()
        {
            DevManager.TestSearchEventHandler -= logHandler;
            DevManager._threadEnd = true;
            UDP.Close();
            device.Kill();
        }

        private static byte[] Frame(msg_cmd_type cmd, byte[] payload)
        {
            // The payload is copied into a fixed 57-byte array, so a longer payload makes
            // Array.Copy throw. The CRC is computed over bytes 0-61 before the second
            // serialization, as in DataPackTests.
            data_packet pack = new data_packet(0) { head = (byte)'U', cmd_type = (ushort)cmd, packet_length = (ushort)payload.Length, payload = new byte[57] };
            Array.Copy(payload, pack.payload, payload.Length);
            byte[] bytes = pack.ToBytes();
            pack.crc16 = DataPack.CalCRC16(bytes, 62);
            return pack.ToBytes();
        }

        private static byte[] Login(string password)
        {
            // The password field is a fixed 6 bytes: a shorter password is zero-padded, and a
            // longer one makes CopyTo throw.
            user_login_cmd_payload login = new user_login_cmd_payload { password = new byte[6], version = new byte[16] };
            Encoding.ASCII.GetBytes(password).CopyTo(login.password, 0);
            return Frame(msg_cmd_type.user_login_cmd, login.ToBytes());
        }

        private byte[] Next(msg_cmd_type cmd)
        {
            string[] log;
            // Each wait lasts up to 5 s. Entries for other addresses or commands are dropped, so
            // each call uses up the queue up to its match.
            while (received.TryTake(out log, 5000))
            {
                if (log[1] == Local.ToString() && log[2] == cmd.ToString())
                    return log[3].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
            }
            throw new TimeoutException(cmd + " not received");
        }

        private static byte LoginState(byte[] frame)
        {
            data_packet pack = (data_packet)DataPack.ToStruct(frame, typeof(data_packet));
            return ((user_login_cmd_payload)DataPack.ToStruct(pack.payload, typeof(user_login_cmd_payload))).state;
        }

        [Fact]
        public void LoginFrameReachesDeviceAndItsRepliesComeBackThroughTheReceiveLoop()
        {
            DevManager.AddDataToSendList(Local, Login("000000"), true);

            byte[] reply = Next(msg_cmd_type.user_login_cmd);
            Assert.Equal((byte)login_status_type.password_passed, LoginState(reply));
            Assert.Equal(DataPack.CalCRC16(reply, 62), BitConverter.ToUInt16(reply, 62));
            // Byte 5 is the first payload byte, and after login the device's progress frame must
            // carry 1 there.
            Assert.Equal(1, Next(msg_cmd_type.data_loading_progress)[5]);

            byte[] gain = new byte[Marshal.SizeOf(typeof(mute_gain_phase_delay_cmd_payload))];
            // Payload byte 8 is marked, and the echoed frame must carry it at offset 5 + 8.
            gain[8] = 0x2A;
            DevManager.AddDataToSendList(Local, Frame(msg_cmd_type.mute_gain_phase_delay_cmd, gain), true);
            Assert.Equal(0x2A, Next(msg_cmd_type.mute_gain_phase_delay_cmd)[5 + 8]);
        }
    }
}
