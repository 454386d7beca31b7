/*
 * Holds one channel's AGC parameter set for copy and paste. It accepts only another AgcViewData as
 * a source, and a clone carries the cloned parameters and the channel number.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class AgcViewData : ChanViewData<AgcViewData>
    {

        public AGC AgcParam = new AGC();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is AgcViewData;
        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as AgcViewData;
            if (data != null)
            {
                // Writes into the existing AgcParam object instead of replacing the reference; a
                // source of any other type leaves it untouched.
                AgcParam.SetParamValue(data.AgcParam);
            }
        }

        public override object Clone()
        {
            var viewData = new AgcViewData();
            viewData.AgcParam = (AGC) AgcParam.Clone();
            viewData.ChanNumber = ChanNumber;
            return viewData;
        }

    }


}
