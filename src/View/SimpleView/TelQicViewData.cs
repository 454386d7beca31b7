/*
 * Holds paired input and output sides for one channel, each with a gain, a separate ValidchanGain
 * value, mute, a name and a mix flag array. InChanGain and OutChanGain are aliases that read and
 * replace the inChanGain and outChanGain fields, so each pair names one object. CanPaste accepts
 * only another TelQicViewData.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class TelQicViewData : ChanViewData<TelQicViewData>
    {
        #region Public Fields

        public NotifyValue<int> inChanGain = new NotifyValue<int>();
        public NotifyValue<bool> InMute = new NotifyValue<bool>();
        public NotifyValue<int> outChanGain = new NotifyValue<int>();
        public NotifyValue<bool> OutMute = new NotifyValue<bool>();
        /// <summary>
        /// Both mix arrays stay null until they are assigned elsewhere.
        /// </summary>
        public NotifyValue<bool>[] InMix;
        public NotifyValue<bool>[] OutMix;

        #endregion Public Fields

        #region Public Properties

        public NotifyValue<int> InChanGain { get => inChanGain; set => inChanGain = value; }
        public NotifyValue<string> InChanName { get; set; } = new NotifyValue<string>();

        public NotifyValue<int> InValidchanGain { get; set; } = new NotifyValue<int>();


        public NotifyValue<int> OutChanGain { get => outChanGain; set => outChanGain = value; }
        public NotifyValue<string> OutChanName { get; set; } = new NotifyValue<string>();

        public NotifyValue<int> OutValidchanGain { get; set; } = new NotifyValue<int>();
        #endregion

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is TelQicViewData;
        }

        public override void Paste(IViewData viewData)
        {
        }

        public override object Clone()
        {
            return new TelQicViewData();
        }
    }
}
