/*
 * Parametric-EQ view data for one input channel. It copies the whole equalizer through
 * Equalizer_P.SetParamValue.
 */
using Tiger.bas.DspParams;

namespace WpfApp.View.SimpleView
{
    public class INPEQViewData : ChanViewData<INPEQViewData>
    {
        public Equalizer_P EqParam = new Equalizer_P();

        public override bool CanPaste(IViewData viewData)
        {
            INPEQViewData inPEQViewData = viewData as INPEQViewData;
            // Paste is offered only when both equalizers have the same number of filters; for
            // example, an 8-filter EQ cannot be pasted onto a 10-filter EQ.
            return inPEQViewData != null && inPEQViewData.EqParam != null &&
                   inPEQViewData.EqParam.EQFilter.Count == EqParam.EQFilter.Count;
        }

        public override void Paste(IViewData viewData)
        {
            INPEQViewData inPEQViewData = viewData as INPEQViewData;
            if (inPEQViewData != null)
            {
                EqParam.SetParamValue(inPEQViewData.EqParam);
            }
        }

        public override object Clone()
        {
            // Clones the equalizer, pastes this object's values onto it, and keeps the channel
            // number.
            INPEQViewData inpEqViewData = new INPEQViewData()
                {EqParam = (Equalizer_P)EqParam.Clone()};
            inpEqViewData.Paste(this);
            inpEqViewData.ChanNumber = ChanNumber;
            return inpEqViewData;
        }
    }
}
