/*
 * Exercises the copy and reset rules of the channel view-data classes with xUnit facts. The tests
 * check that Paste writes into the target's existing cells and raises one change per cell. They
 * also check that the crossover and limiter reset methods restore changed values without replacing
 * cells, and tag cells with the channel number. Finally, they check that clones keep their channel
 * when there is no meter.
 */
using System.Collections.Generic;
using WpfApp.View.SimpleView;
using Xunit;

namespace WpfApp.Tests
{
    public class ViewDataTests
    {
        [Fact]
        public void XoverViewDataPasteCopiesIntoTheTargetsExistingCells()
        {
            XoverViewData target = new XoverViewData();
            XoverViewData src = new XoverViewData();
            var freq = target.XoverParam.HighCorner.Freq;
            int fired = 0;
            // The cell is captured before the paste, so the event count together with Assert.Same
            // shows the value was written into that instance exactly once.
            freq.PropertyChanged += (s, e) => fired++;
            src.XoverParam.HighCorner.Freq.Value = 12340;
            src.LimParam.LThresHold.Value = -55;
            src.DelayParam.USec.Value = 777;

            Assert.True(target.CanPaste(src));
            target.Paste(src);

            Assert.Same(freq, target.XoverParam.HighCorner.Freq);
            Assert.Equal(12340u, freq.Value);
            Assert.Equal(1, fired);
            Assert.Equal(-55, target.LimParam.LThresHold.Value);
            Assert.Equal(777, target.DelayParam.USec.Value);
        }

        [Fact]
        public void OutputCrossoverResetsToTheDevicesFactoryState()
        {
            XoverViewData data = new XoverViewData();
            data.XoverParam.HighCorner.Freq.Value = 10000;
            data.XoverParam.LowCorner.ByPass.Value = false;

            // The values were changed first so that the asserts prove InitParam overwrote them:
            // 200 and 200000 for the corners, with both corners bypassed.
            data.XoverParam.InitParam();

            Assert.Equal(200u, data.XoverParam.HighCorner.Freq.Value);
            Assert.Equal(200000u, data.XoverParam.LowCorner.Freq.Value);
            Assert.True(data.XoverParam.HighCorner.ByPass.Value);
            Assert.True(data.XoverParam.LowCorner.ByPass.Value);
        }

        [Fact]
        public void XoverLimtDataResetsInPlaceAndTagsEveryCellWithItsChannel()
        {
            XoverLimtData data = new XoverLimtData { ChanNumber = 2 };
            var gain = data.MixerGains[1];
            var rms = data.RmsLimts[2].RMSAttack;
            List<object> senders = new List<object>();
            // Both cells are captured before Paste so that later asserts can show InitParam keeps
            // these same instances.
            gain.PropertyChanged += (s, e) => senders.Add(s);
            rms.PropertyChanged += (s, e) => senders.Add(s);

            XoverLimtData src = new XoverLimtData();
            src.MixerGains[1].Value = 30;
            src.RmsLimts[2].RMSAttack.Value = 90;
            src.MidXover.LowCorner.FOrder.Value = 5;
            src.LowMidLinkEnable.Value = true;
            data.Paste(src);
            Assert.Equal(30, gain.Value);
            Assert.Equal(90, rms.Value);
            Assert.Equal(5, data.MidXover.LowCorner.FOrder.Value);
            Assert.True(data.LowMidLinkEnable.Value);

            data.InitParam();

            Assert.Same(gain, data.MixerGains[1]);
            Assert.Same(rms, data.RmsLimts[2].RMSAttack);
            Assert.Equal(0, gain.Value);
            Assert.Equal(new XoverLimtData().RmsLimts[0].RMSAttack.Value, rms.Value);
            Assert.False(data.LowMidLinkEnable.Value);
            // Four events: one per cell from Paste (30 and 90), and one per cell from InitParam
            // resetting them.
            Assert.Equal(4, senders.Count);
            // After InitParam the cells carry Index 2, the ChanNumber set above, including cells
            // the test never touched.
            Assert.Equal(2, gain.Index);
            Assert.Equal(2, rms.Index);
            Assert.Equal(2, data.HighLowXover.LowCorner.Freq.Index);
            Assert.Equal(2, data.PeakLimts[0].LThresHold.Index);
        }

        [Fact]
        public void ChannelClonesKeepTheirChannelWithoutAMeterValue()
        {
            // MeterValue is never set on these strips, so Clone takes the null-meter path and must
            // still copy ChanNumber.
            Assert.Equal(2, ((InputViewLData)new InputViewLData { ChanNumber = 2 }.Clone()).ChanNumber);
            Assert.Equal(3, ((DanteInViewData)new DanteInViewData { ChanNumber = 3 }.Clone()).ChanNumber);
        }
    }
}
