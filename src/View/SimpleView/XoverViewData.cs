/*
 * Per-channel view data that bundles crossover, limiter, delay and polarity invert. Paste copies
 * another instance's values into this instance's existing objects. Clone builds independent copies
 * that carry the same ChanNumber. initDelayParam sets the delay range from the device's maximum
 * output delay and resets the delay to 0.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class XoverViewData : ChanViewData<XoverViewData>
    {
        public XOVER XoverParam = new XOVER();
        public Limiter LimParam = new Limiter();
        public Delay DelayParam = new Delay();
        public NotifyValue<bool> InvertValue = new NotifyValue<bool>();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is XoverViewData;
        }

        public override void Paste(IViewData viewData)
        {
            XoverViewData xoverViewData = viewData as XoverViewData;
            XoverParam.SetParamValue(xoverViewData.XoverParam);
            LimParam.SetParamValue(xoverViewData.LimParam);
            DelayParam.SetParamValue(xoverViewData.DelayParam);
            InvertValue.Value = xoverViewData.InvertValue.Value;
        }

        public override object Clone()
        {
            return new XoverViewData()
            {
                XoverParam = (XOVER)XoverParam.Clone(),
                LimParam = (Limiter)LimParam.Clone(),
                DelayParam = (Delay)DelayParam.Clone(),
                InvertValue = new NotifyValue<bool>() { Value = InvertValue.Value },
                ChanNumber = ChanNumber
            };
        }

        public void initDelayParam()
        {
            DelayParam.USec.max = (ushort)HelpParamter.AddDeviceParameter.MaxOutDelayTime;
            DelayParam.USec.min = 0;
            // The value is set after the range, so 0 falls within the new limits.
            DelayParam.USec.Value = 0;
        }
    }
}
