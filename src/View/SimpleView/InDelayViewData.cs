/*
 * Delay view data for one input channel. It copies the delay settings on paste and can reset its
 * time range to the device maximum.
 */
using Tiger.bas.DspParams;

namespace WpfApp.View.SimpleView
{
    public class InDelayViewData : ChanViewData<InDelayViewData>
    {
        public Delay DelayParam = new Delay();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is InDelayViewData;
        }

        /// <summary>
        /// viewData must be an InDelayViewData; the cast result is used directly.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            InDelayViewData inDelayViewData = viewData as InDelayViewData;
            DelayParam.SetParamValue(inDelayViewData.DelayParam);
        }

        public override object Clone()
        {
            // Relies on Delay.Clone alone, without a Paste pass.
            return new InDelayViewData()
            {
                DelayParam = (Delay)DelayParam.Clone(),
                ChanNumber = ChanNumber
            };
        }


        /// <summary>
        /// Sets the microsecond range to 0 through the device's maximum input delay, then sets the
        /// value to 0.
        /// </summary>
        public void initParam()
        {
            DelayParam.USec.max = (ushort)HelpParamter.AddDeviceParameter.MaxInDelayTime;
            DelayParam.USec.min = 0;
            DelayParam.USec.Value = 0;
        }
    }
}
