/*
 * Holds a Mixer parameter set and input channel names for one channel. It pastes only from another
 * AnsViewData and clones the mixer together with the channel number.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class AnsViewData : ChanViewData<AgcViewData>
    {
        public Mixer MixParam = new Mixer();
        public NotifyValue<string>[] InputChanName;

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is AnsViewData;
        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as AnsViewData;
            if (data != null)
            {
                // Only MixParam values move across, and InputChanName stays as it was; a source of
                // another type changes nothing.
                MixParam.SetParamValue(data.MixParam);
            }
        }

        public override object Clone()
        {
            var viewData = new AnsViewData();
            viewData.MixParam = (Mixer) MixParam.Clone();
            viewData.ChanNumber = ChanNumber;
            return viewData;
        }

    }


}
