/*
 * Bundles ANC parameters with AFC and ANS flags, a ducker threshold, a router selection, mixer
 * cells and gains, output mixer cells and an auto-mixer router, so they can be copied between
 * instances. Paste moves each value into this instance's existing objects. Clone builds a new
 * instance with cloned ANC parameters and a cloned router, takes its three arrays from
 * InitCloneData, and then calls Paste(this) to fill them. The router and arrays have to be in
 * place before Paste runs, because its loops walk the target's own arrays and router outputs.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class AncViewData : ViewData<AncViewData>
    {

        public NotifyValue<bool> AfcValue = new NotifyValue<bool>();
        public ANC AncParam = new ANC();
        public NotifyValue<bool> AnsValue = new NotifyValue<bool>();
        public NotifyValue<bool>[] AllMixerValues;
        public Router AutoMixerSplRouter;
        public NotifyValue<short> DuckerThresHold = new NotifyValue<short>();
        public NotifyValue<string>[] InputChanName;
        public NotifyValue<bool> [] OutputMixerValues { get; set; }
        public NotifyValue<bool>[]  MixerValues;
        public NotifyValue<short> [] MixerGains;

        public NotifyValue<int> RouterValue = new NotifyValue<int>();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is AncViewData;
        }

        /// <summary>
        /// Pairs elements by index up to the target's array lengths, so each source array must be
        /// at least as long; for example, three target MixerValues read source indices 0 through 2.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            var data = viewData as AncViewData;
            AncParam.SetParamValue(data.AncParam);
            RouterValue.Value = data.RouterValue.Value;
            AfcValue.Value = data.AfcValue.Value;
            AnsValue.Value = data.AnsValue.Value;
            DuckerThresHold.Value = data.DuckerThresHold.Value;
            for (int i = 0; i < MixerValues.Length; i++)
            {
                MixerValues[i].Value = data.MixerValues[i].Value;
            }
            for (int i = 0; i < MixerGains.Length; i++) {
                MixerGains[i].Value = data.MixerGains[i].Value;
            }
            for (int index = 0; index < OutputMixerValues.Length; index++)
            {
                OutputMixerValues[index].Value = data.OutputMixerValues[index].Value;
            }

            // The router outputs are paired the same way, bounded by the target router's length.
            for (int index = 0; index < AutoMixerSplRouter.RouterOuterArray.Length; index++)
            {
                AutoMixerSplRouter.RouterOuterArray[index].Value = data.AutoMixerSplRouter.RouterOuterArray[index].Value;
            }
        }

        public override object Clone()
        {
            var viewData = new AncViewData();
            viewData.AncParam = (ANC) AncParam.Clone();
            viewData.AutoMixerSplRouter = (Router) AutoMixerSplRouter.Clone();
            viewData.MixerValues = InitCloneData(MixerValues);
            viewData.MixerGains = InitCloneData(MixerGains);
            viewData.OutputMixerValues = InitCloneData(OutputMixerValues);
            viewData.Paste(this);
            return viewData;
        }
    }
}
