/*
 * Holds Dante channel mixer state: jagged mixer and gain arrays, bypass flags, input and output
 * meter values, and input and output channel names.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class DanteChnViewData : ViewData<DanteChnViewData>
    {
        public NotifyValue<bool>[] ExtBypass = new NotifyValue<bool>[4];
        public NotifyValue<bool>[][] ExtMixer;
        public NotifyValue<short>[][] Gain;
        public NotifyValue<float>[] InMeterValues;
        public NotifyValue<bool>[][] MixerValues;
        public NotifyValue<float>[] OutMeterValues;

        public NotifyValue<string>[] DanteInChanName;

        public NotifyValue<string>[] DanteOutChanName;

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is AllMixerViewData;
        }

        public override void Paste(IViewData viewData)
        {
            return;
        }

        public override object Clone()
        {
            // MemberwiseClone is a shallow copy, so the clone shares every array with this
            // instance, and a change to a cell shows in both.
            var viewData = (DanteChnViewData)MemberwiseClone();
            return viewData;
        }
    }
}
