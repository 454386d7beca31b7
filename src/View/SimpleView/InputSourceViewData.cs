/*
 * Holds one input channel's source settings: sensitivity, phantom power, mute, invert and the
 * signal generator. Paste copies these settings and re-derives the meter and output routing
 * references relative to the target channel. Dante1616InRouterValue, RteChnName and RteDevName are
 * never copied.
 */
using Tiger.bas.Configuration;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class InputSourceViewData : ChanViewData<InputSourceViewData>
    {
        public NotifyValue<int> Dante1616InRouterValue = new NotifyValue<int>();
        public NotifyValue<int> DisSensitivity = new NotifyValue<int>(-27, 24, 24);
        public NotifyValue<bool> GAvail = new NotifyValue<bool>(false);
        public NotifyValue<ushort> GFreq = new NotifyValue<ushort>(20, 20000, 200);
        public NotifyValue<int> GLevel = new NotifyValue<int>(-7200, 0, 0);

        public NotifyValue<GenType> GType = new NotifyValue<GenType>(GenType.Sine);
        public NotifyValue<bool> Invert = new NotifyValue<bool>(false);
        public NotifyValue<int> MeterRefInRouterValue = new NotifyValue<int>();
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        public NotifyValue<int> OutputRefInRouterValue = new NotifyValue<int>();
        public NotifyValue<bool> Phant = new NotifyValue<bool>(false);
        public NotifyValue<string> RteChnName = new NotifyValue<string>();
        public NotifyValue<string> RteDevName = new NotifyValue<string>();
        public NotifyValue<int> Sensitivity = new NotifyValue<int>(0, 51, 0);

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is InputSourceViewData;
        }

        public override void Paste(IViewData viewData)
        {
            InputSourceViewData inputSource = viewData as InputSourceViewData;
            if (inputSource != null)
            {
                // If the source's meter reference points at its own channel, the target points at
                // its own channel; otherwise it points at its channel offset by MaxChannelCount.
                // Example: source channel 2 with meter reference 2 pasted onto channel 5 gives 5;
                // a source with meter reference 2 + MaxChannelCount gives 5 + MaxChannelCount.
                int refInValue = ChanNumber + (inputSource.MeterRefInRouterValue.Value == inputSource.ChanNumber
                                     ? 0
                                     : BasicConfig.MaxChannelCount);
                MeterRefInRouterValue.Value = refInValue;
                // The output reference always takes the same value as the meter reference,
                // whatever the source's own output reference was.
                OutputRefInRouterValue.Value = refInValue;
                Invert.Value = inputSource.Invert.Value;
                Sensitivity.Value = inputSource.Sensitivity.Value;
                Mute.Value = inputSource.Mute.Value;
                Phant.Value = inputSource.Phant.Value;
                GFreq.Value = inputSource.GFreq.Value;
                GLevel.Value = inputSource.GLevel.Value;
                GAvail.Value = inputSource.GAvail.Value;
                GType.Value = inputSource.GType.Value;
                // ChanNumber is not taken from the source, so the target keeps its own channel
                // identity.
                DisSensitivity.Value = inputSource.DisSensitivity.Value;
            }
        }

        public override object Clone()
        {
            // ChanNumber must be set before Paste, because Paste uses the target's channel number
            // to compute both routing references. A clone of a self-referencing channel therefore
            // still references itself.
            InputSourceViewData inputSourceViewData = new InputSourceViewData()
                {ChanNumber = ChanNumber};
            inputSourceViewData.Paste(this);
            return inputSourceViewData;
        }
    }
}
