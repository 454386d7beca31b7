/*
 * Per-channel view data for a three-band crossover with limiters: two XOVER blocks, two link
 * flags, and three mixer gains, peak limiters and RMS limiters. The constructor sets the defaults.
 * InitParam restores them in place by copying from a fresh instance, then stamps ChanNumber into
 * the Index of every value. Paste copies another instance's values into this instance's existing
 * objects.
 */
using System.Collections.Generic;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// 三段分频限幅：高低分频点(HighLowXover)与中段分频点(MidXover)，每段的混音增益、峰值与RMS限幅
    /// </summary>
    public class XoverLimtData : ChanViewData<XoverLimtData>
    {
        public XOVER HighLowXover = new XOVER();
        public XOVER MidXover = new XOVER();
        public NotifyValue<bool> LowMidLinkEnable = new NotifyValue<bool>(false);
        public NotifyValue<bool> MidHighLinkEnable = new NotifyValue<bool>(false);
        /// <summary>
        /// Filled with three entries by the constructor. Each entry is tagged with its band through
        /// Section.
        /// </summary>
        public NotifyValue<short>[] MixerGains = new NotifyValue<short>[3];
        public List<Limiter> PeakLimts = new List<Limiter>();
        public List<Limiter> RmsLimts = new List<Limiter>();
        public NotifyValue<int> PeakSection = new NotifyValue<int>(0, 2, 0);
        public NotifyValue<int> RmsSection = new NotifyValue<int>(0, 2, 0);

        public XoverLimtData()
        {
            for (int i = 0; i < 3; i++)
            {
                // Each gain gets its band number 0 to 2 in Section.
                MixerGains[i] = new NotifyValue<short>(-150, 150, 0) { Section = i };
                PeakLimts.Add(new Limiter());
                RmsLimts.Add(new Limiter());
            }
            foreach (XOVER band in new[] { HighLowXover, MidXover })
            {
                // Both crossover blocks start with the high corner at 200000 and the low corner at
                // 200, neither bypassed.
                band.HighCorner.Freq.Value = 200000;
                band.LowCorner.Freq.Value = 200;
                band.HighCorner.ByPass.Value = false;
                band.LowCorner.ByPass.Value = false;
            }
        }

        /// <summary>
        /// 就地恢复默认值，并给每个单元设置通道号
        /// </summary>
        public void InitParam()
        {
            // A fresh instance supplies the defaults, so the constructor is the only place they
            // are defined. Copying values into the existing objects keeps every reference held
            // elsewhere pointing at live values.
            XoverLimtData defaults = new XoverLimtData();
            HighLowXover.SetParamValue(defaults.HighLowXover);
            MidXover.SetParamValue(defaults.MidXover);
            LowMidLinkEnable.Value = false;
            MidHighLinkEnable.Value = false;
            PeakSection.Value = 0;
            RmsSection.Value = 0;
            // ChanNumber is read at this moment, so InitParam has to run after the channel number
            // is set. Otherwise every value keeps the old index.
            SetIndex(HighLowXover.HighCorner.Freq, HighLowXover.HighCorner.FType, HighLowXover.HighCorner.FOrder, HighLowXover.HighCorner.ByPass,
                HighLowXover.LowCorner.Freq, HighLowXover.LowCorner.FType, HighLowXover.LowCorner.FOrder, HighLowXover.LowCorner.ByPass,
                MidXover.HighCorner.Freq, MidXover.HighCorner.FType, MidXover.HighCorner.FOrder, MidXover.HighCorner.ByPass,
                MidXover.LowCorner.Freq, MidXover.LowCorner.FType, MidXover.LowCorner.FOrder, MidXover.LowCorner.ByPass,
                LowMidLinkEnable, MidHighLinkEnable, PeakSection, RmsSection);
            for (int i = 0; i < 3; i++)
            {
                MixerGains[i].Value = 0;
                // Each limiter resets itself before its values receive the channel index.
                PeakLimts[i].InitParam();
                RmsLimts[i].InitParam();
                SetIndex(MixerGains[i], PeakLimts[i].Bypass, PeakLimts[i].LRelease, PeakLimts[i].LThresHold,
                    RmsLimts[i].RMSBypass, RmsLimts[i].RMSRelease, RmsLimts[i].RMSAttack, RmsLimts[i].RMSThresHold);
            }
        }

        private void SetIndex(params INotifyValue[] values)
        {
            foreach (INotifyValue value in values)
            {
                value.Index = ChanNumber;
            }
        }

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is XoverLimtData;
        }

        /// <summary>
        /// Callers are expected to check CanPaste first. Any other type makes data null, and the
        /// next line throws.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            XoverLimtData data = viewData as XoverLimtData;
            HighLowXover.SetParamValue(data.HighLowXover);
            MidXover.SetParamValue(data.MidXover);
            LowMidLinkEnable.Value = data.LowMidLinkEnable.Value;
            MidHighLinkEnable.Value = data.MidHighLinkEnable.Value;
            // PeakSection, RmsSection and each value's Index are not copied, so pasted values keep
            // this channel's number.
            for (int i = 0; i < 3; i++)
            {
                MixerGains[i].Value = data.MixerGains[i].Value;
                PeakLimts[i].SetParamValue(data.PeakLimts[i]);
                RmsLimts[i].SetParamValue(data.RmsLimts[i]);
            }
        }
    }
}
