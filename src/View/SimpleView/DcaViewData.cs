/*
 * Holds one channel's DCA gain and mute for copy and paste. A paste is allowed only from a
 * DcaViewData whose DcAerParam is set, and only the Gain and Mute values move across.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class DcaViewData : ChanViewData<DcaViewData>
    {
        public DCAer DcAerParam = new DCAer();

        public override bool CanPaste(IViewData viewData)
        {
            var data = viewData as DcaViewData;
            if (data != null &&data. DcAerParam!=null)
            {
                return true;
            }
            return false;
        }

        public override object Clone()
        {

            var viewData = new DcaViewData();
            viewData.DcAerParam = (DCAer)DcAerParam.Clone();
            // Runs after the parameter clone and copies Gain and Mute again into the new object's
            // values.
            viewData.Paste(this);
            viewData.ChanNumber = ChanNumber;
            return viewData;
        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as DcaViewData;
            if (data != null)
            {
                DcAerParam.Gain.Value = data.DcAerParam.Gain.Value;
                DcAerParam.Mute.Value = data.DcAerParam.Mute.Value;
            }
        }
    }


}
