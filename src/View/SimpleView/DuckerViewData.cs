/*
 * Bundles ducker parameters with AFC and ANS flags, a router selection, mixer cells and gains,
 * output mixer cells and a ducker router. Paste moves each value into this instance's existing
 * objects. Clone clones the ducker parameters and the router, takes the three arrays from
 * InitCloneData, and then calls Paste(this). Those assignments must come first, because Paste
 * loops over the target's MixerValues, MixerGains, OutputMixerValues and router outputs.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class DuckerViewData : ViewData<DuckerViewData>
    {
        public NotifyValue<bool> AfcValue = new NotifyValue<bool>();
        public Ducker DuckerParam = new Ducker();
        public Router AutoMixerDuckerRouter;
        public NotifyValue<bool> AnsValue = new NotifyValue<bool>();
        public NotifyValue<string>[] InputChanName;
        public NotifyValue<bool>[] OutputMixerValues { get; set; }
        public NotifyValue<bool>[] MixerValues;
        public NotifyValue<short> [] MixerGains;
        public NotifyValue<int> RouterValue = new NotifyValue<int>();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is DuckerViewData;
        }

        public override void Paste(IViewData viewData)
        {
            var data =  viewData as DuckerViewData;
            // Pairs elements by index up to this instance's lengths, so each source array and the
            // source router need at least as many entries; for example, two target MixerGains read
            // source entries 0 and 1.
            DuckerParam.SetParamValue(data.DuckerParam);
            RouterValue.Value = data.RouterValue.Value;
            AfcValue.Value = data.AfcValue.Value;
            AnsValue.Value = data.AnsValue.Value;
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

            for (int index = 0; index < AutoMixerDuckerRouter.RouterOuterArray.Length; index++)
            {
                AutoMixerDuckerRouter.RouterOuterArray[index].Value =
                    data.AutoMixerDuckerRouter.RouterOuterArray[index].Value;
            }
        }

        public override object Clone()
        {
            var viewData = new DuckerViewData();
            viewData.DuckerParam = (Ducker) DuckerParam.Clone();
            viewData.AutoMixerDuckerRouter = (Router) AutoMixerDuckerRouter.Clone();
            viewData.MixerValues =InitCloneData(MixerValues);
            viewData.MixerGains = InitCloneData(MixerGains);
            viewData.OutputMixerValues = InitCloneData(OutputMixerValues);
            viewData.Paste(this);
            return viewData;
        }
    }
}
