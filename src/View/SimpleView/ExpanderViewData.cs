/*
 * Holds one channel's expander parameters for copy and paste, and accepts only an ExpanderViewData
 * whose ExpParam is set.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;


namespace WpfApp.View.SimpleView
{
    public class ExpanderViewData : ChanViewData<ExpanderViewData>
    {
        public Expander ExpParam = new Expander();

        public override bool CanPaste(IViewData viewData)
        {
            var data = viewData as ExpanderViewData;
            if (data != null && data.ExpParam != null)
            {
                return true;
            }
            return false;
        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as ExpanderViewData;
            if (data != null)
            {
                // Updates the existing ExpParam instead of replacing the reference.
                ExpParam.SetParamValue(data.ExpParam);
            }
        }

        public override object Clone()
        {
            var viewData = new ExpanderViewData();
            // Clone does not call Paste; the cloned parameters and the channel number are all it
            // carries over.
            viewData.ExpParam = (Expander)ExpParam.Clone();
            viewData.ChanNumber = ChanNumber;
            return viewData;
        }
    }
}
