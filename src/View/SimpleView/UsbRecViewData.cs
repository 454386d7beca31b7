/*
 * Holds the state of a USB recorder view: IsRecStart, Rec and Stop flags, a RecStatus number that
 * starts at 0, the recording name and time, and Toltime. It also has 32-slot record-enabled and
 * USB mount arrays whose slots start null, and IsPlayListEmpty is built with true.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class UsbRecViewData : ViewData<UsbRecViewData>
    {
        #region Public Fields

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
        public NotifyValue<bool>[] UsbMountstatus = new NotifyValue<bool>[32];

        #endregion Public Fields
    }
}
