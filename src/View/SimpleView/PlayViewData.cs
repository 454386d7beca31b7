/*
 * Holds the same player state as the playlist data: gain, mute, the button flags, an
 * empty-playlist flag built with true, and 32-slot recording and USB mount arrays whose slots
 * start null. It adds a Mix flag array and a meter value. ChanGain and Mute read and replace the
 * lower-case fields.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class PlayViewData : ViewData<PlayViewData>
    {
        #region Public Fields
        public NotifyValue<bool>[] Mix;
        #endregion Public Fields

        #region Public Properties
        public NotifyValue<int> chanGain = new NotifyValue<int>();
        public NotifyValue<bool> IsPlayListEmpty = new NotifyValue<bool>(true);
        public NotifyValue<bool> mute = new NotifyValue<bool>();
        public NotifyValue<bool> Nextbtn = new NotifyValue<bool>();
        public NotifyValue<bool> Playpau = new NotifyValue<bool>();
        public NotifyValue<bool> Prebtn = new NotifyValue<bool>();
        public NotifyValue<bool>[] RecordEnabled = new NotifyValue<bool>[32];
        public NotifyValue<uint> RecordValued = new NotifyValue<uint>();
        public NotifyValue<bool> Stopbtn = new NotifyValue<bool>();
        public NotifyValue<bool>[] UsbMountstatus = new NotifyValue<bool>[32];

        public NotifyValue<int> ChanGain { get => chanGain; set => chanGain = value; }
        public NotifyValue<bool> Mute { get => mute; set => mute = value; }
        /// <summary>
        /// Has no initializer, so it stays null until other code assigns it.
        /// </summary>
        public NotifyValue<float> MeterValue { get; set; }
        #endregion Public Properties
    }
}
