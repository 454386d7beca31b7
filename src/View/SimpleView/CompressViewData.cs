/*
 * Holds one channel's compressor parameters for copy and paste. It accepts only another
 * CompressViewData and clones the parameters together with the channel number.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class CompressViewData : ChanViewData<CompressViewData>
    {
        public Compress ComParam = new Compress();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is CompressViewData;
        }

        public override void Paste(IViewData viewData)
        {
            var data = viewData as CompressViewData;
            if (data != null)
            {
                // Updates the existing ComParam through SetParamValue instead of swapping the
                // reference; other source types change nothing.
                ComParam.SetParamValue(data.ComParam);
            }
        }

        public override object Clone()
        {
            var viewData = new CompressViewData();
            viewData.ComParam = (Compress) ComParam.Clone();
            viewData.ChanNumber = ChanNumber;
            return viewData;
        }

    }


}
