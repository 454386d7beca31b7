/*
 * Holds one channel's delay parameters for copy and paste; a clone carries the cloned parameters
 * and the channel number.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class DelayViewData : ChanViewData<DelayViewData>
    {
        public Delay DelayParam = new Delay();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is DelayViewData;

        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as DelayViewData;
            // Has no type check, so callers must pass a DelayViewData; CanPaste returns true only
            // for that type.
            DelayParam.SetParamValue(data.DelayParam);
        }

        public override object Clone()
        {
            var viewData = new DelayViewData();
            viewData.DelayParam = (Delay)DelayParam.Clone();
            viewData.ChanNumber = ChanNumber;
            return viewData;
        }
    }
}
