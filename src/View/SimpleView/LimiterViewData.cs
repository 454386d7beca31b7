using Tiger.bas.DspParams;

namespace WpfApp.View.SimpleView
{
    public class LimiterViewData : ChanViewData<LimiterViewData>
    {
        public Limiter LimParam = new Limiter();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is LimiterViewData;
        }

        /// <summary>
        /// Call CanPaste first, because the cast result is used directly.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            LimiterViewData limiterViewData = viewData as LimiterViewData;
            LimParam.SetParamValue(limiterViewData.LimParam);
        }

        public override object Clone()
        {
            // The parameter values come from Limiter.Clone, because Paste is not called here.
            return new LimiterViewData()
            {
                LimParam = (Limiter)LimParam.Clone(),
                ChanNumber = ChanNumber
            };
        }
    }
}
