/*
 * Dynamic-EQ view data for one input channel. Copying goes through Equalizer_D.SetParamValue.
 */
using Tiger.bas.DspParams;

namespace WpfApp.View.SimpleView
{
    public class InDEQ3ViewData : ChanViewData<InDEQ3ViewData>
    {
        public Equalizer_D DeqParam = new Equalizer_D();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is InDEQ3ViewData;
        }

        /// <summary>
        /// viewData must be an InDEQ3ViewData, because the cast result is used without a null
        /// check.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            InDEQ3ViewData inDEQ3ViewData = viewData as InDEQ3ViewData;
            DeqParam.SetParamValue(inDEQ3ViewData.DeqParam);
        }

        public override object Clone()
        {
            // Clones the equalizer, re-applies this object's values to it, and keeps the channel
            // number.
            InDEQ3ViewData inDEQ3ViewData = new InDEQ3ViewData()
                {DeqParam = (Equalizer_D)DeqParam.Clone()};
            inDEQ3ViewData.Paste(this);
            inDEQ3ViewData.ChanNumber = ChanNumber;
            return inDEQ3ViewData;
        }
    }
}
