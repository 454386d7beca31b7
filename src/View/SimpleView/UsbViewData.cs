/*
 * Combines USB recording and playback state with a gain and Mix flags. Only the gain takes part in
 * copy and paste. The gain can come from an OutputViewData or from another UsbViewData, so an
 * output channel's gain and range can be pasted onto a USB view.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class UsbViewData : ViewData<UsbViewData>
    {
        #region Public Fields

        public NotifyValue<int> chanGain = new NotifyValue<int>();
        public NotifyValue<bool> IsPlayListEmpty = new NotifyValue<bool>(true);
        public NotifyValue<bool> IsRecStart = new NotifyValue<bool>();
        public NotifyValue<bool> Rec = new NotifyValue<bool>(false);
        public NotifyValue<bool>[] RecordEnabled = new NotifyValue<bool>[32];
        public NotifyValue<string> RecordName = new NotifyValue<string>();
        public NotifyValue<string> RecordTime = new NotifyValue<string>();
        public NotifyValue<uint> RecordValued = new NotifyValue<uint>();
        public NotifyValue<int> RecStatus = new NotifyValue<int>(0);
        public NotifyValue<bool> Stop = new NotifyValue<bool>(false);
        public NotifyValue<int> Toltime = new NotifyValue<int>();
        public NotifyValue<bool>[] Mix;
        public NotifyValue<bool>[] UsbMountstatus = new NotifyValue<bool>[32];

        #endregion Public Fields

        #region Public Properties

        public NotifyValue<int> ChanGain { get => chanGain; set => chanGain = value; }
        
        #endregion Public Properties
        
        public override bool CanPaste(IViewData viewData)
        {
            return viewData is OutputViewData || viewData is UsbViewData;
        }

        /// <summary>
        /// Takes ChanGain from whichever of the two accepted types the argument is, and returns if
        /// it is neither. The bounds are set before the value. For example, pasting from an output
        /// that has run InitParam gives a -720 to 120 range with value 0.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            NotifyValue<int> src = (viewData as OutputViewData)?.ChanGain ?? (viewData as UsbViewData)?.ChanGain;
            if (src == null) return;
            ChanGain.Max = src.max;
            ChanGain.min = src.min;
            ChanGain.Value = src.Value;
        }

        /// <summary>
        /// Only ChanGain is carried over, replaced by its own Clone result, and every other value
        /// starts at its default.
        /// </summary>
        public override object Clone()
        {
            UsbViewData ret = new UsbViewData();
            if (ChanGain != null)
            {
                ret.ChanGain =ChanGain.Clone() as NotifyValue<int>;
            }
            return ret;
        }
    }
}
