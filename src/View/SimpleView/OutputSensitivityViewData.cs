/*
 * Holds per-channel output values: invert, mute, sensitivity, a Tel flag and an array of Tel
 * flags. Copy and paste cover only part of this.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class OutputSensitivityViewData : ChanViewData<OutputSensitivityViewData>
    {
        #region Public Fields

        public NotifyValue<bool> InvertValue = new NotifyValue<bool>();
        public NotifyValue<bool> MuteValue = new NotifyValue<bool>();
        public NotifyValue<int> SensitivityValue = new NotifyValue<int>();
        public NotifyValue<bool> TelValue = new NotifyValue<bool>();
        public NotifyValue<bool>[] TelValues;

        #endregion

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is OutputSensitivityViewData;
        }

        /// <summary>
        /// Copies only mute and invert, so sensitivity and the Tel values keep their current state.
        /// The argument should pass CanPaste first, because the cast gives null for other types.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            OutputSensitivityViewData data = viewData as OutputSensitivityViewData;
            MuteValue.Value = data.MuteValue.Value;
            InvertValue.Value = data.InvertValue.Value;
        }

        /// <summary>
        /// The copy gets mute, invert and the channel number, and its other values start at their
        /// defaults.
        /// </summary>
        public override object Clone()
        {
            OutputSensitivityViewData ret = new OutputSensitivityViewData();
            ret.Paste(this);
            ret.ChanNumber = ChanNumber;
            return ret;
        }
    }
}
