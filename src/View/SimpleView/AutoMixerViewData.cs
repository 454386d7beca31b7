/*
 * Bundles auto-mixer parameters, a general Mixer parameter set, AFC and ANS flags, mixer cells,
 * Dante name and mixer arrays, and a ducker router. Paste copies the auto-mixer values, both
 * flags, each mixer cell and each router output into this instance's existing objects. Clone
 * clones the two parameter sets and the router, takes MixerValues from InitCloneData, and then
 * calls Paste(this), so the router and array exist before Paste walks them.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class AutoMixerViewData : ViewData<AutoMixerViewData>
    {
        public NotifyValue<bool> AfcValue = new NotifyValue<bool>();
        public AutoMixer AutoMixerParam = new AutoMixer();
        public Router AutoMixerDuckerRouter;
        public NotifyValue<bool> AnsValue = new NotifyValue<bool>();

        public NotifyValue<string>[] DanteInputChanName;
        public NotifyValue<bool>[] DanteMixerValues;
        public NotifyValue<bool>[] DanteOutMixerValues;
        public NotifyValue<string>[] InputChanName;
        /// <summary>
        /// Starts as an empty array, so Paste's loop makes zero passes when no cells have been
        /// assigned.
        /// </summary>
        public NotifyValue<bool>[] MixerValues = new NotifyValue<bool>[0];
        public NotifyValue<bool> [] OutputMixerValues { get; set; }
        public Mixer MixerParam = new Mixer();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is AutoMixerViewData;
        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as AutoMixerViewData;
            // Expects data to be an AutoMixerViewData whose router and MixerValues are at least as
            // long as this instance's, because both loops index the source by the target's
            // lengths.
            AutoMixerParam.SetParamValue(data.AutoMixerParam);
            AfcValue.Value = data.AfcValue.Value;
            AnsValue.Value = data.AnsValue.Value;
            for (int i = 0; i < MixerValues.Length; i++)
            {
                MixerValues[i].Value = data.MixerValues[i].Value;
            }

            for (int index = 0; index < AutoMixerDuckerRouter.RouterOuterArray.Length; index++)
            {
                AutoMixerDuckerRouter.RouterOuterArray[index].Value =
                    data.AutoMixerDuckerRouter.RouterOuterArray[index].Value;
            }
        }

        public override object Clone()
        {
            var viewData = new AutoMixerViewData();
            viewData.AutoMixerParam = (AutoMixer) AutoMixerParam.Clone();
            viewData.MixerParam = (Mixer) MixerParam.Clone();
            viewData.AutoMixerDuckerRouter = (Router) AutoMixerDuckerRouter.Clone();
            viewData.MixerValues = InitCloneData(MixerValues);
            viewData.Paste(this);
            return viewData;
        }
    }
}
