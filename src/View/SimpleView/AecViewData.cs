/*
 * Holds the values behind a per-channel echo cancelling view: levels, bypass flags, channel names
 * and mixer routing arrays for local, remote, Dante, external and auto-mixer paths. Only the local
 * and remote mixer arrays take part in copy and paste. Clone builds those two arrays first and
 * then reuses Paste to fill them.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class AecViewData : ChanViewData<AecViewData>
    {
        #region Public Fields

        public NotifyValue<bool>[] DanteInAutoMixerValues;
        public NotifyValue<bool>[] DanteMixerValues;
        public NotifyValue<bool>[] DanteOutMixerValues;
        public NotifyValue<bool>[] DanteRemoteMixerValues;

        public NotifyValue<short> AecLevel = new NotifyValue<short>();
        public NotifyValue<short> AecNsLevel = new NotifyValue<short>();
        public NotifyValue<bool>[] ExtBypass;

        /// <summary>
        /// The outer array has three slots, but each inner array stays null until it is assigned
        /// elsewhere.
        /// </summary>
        public NotifyValue<bool>[][] ExtMixerValues = new NotifyValue<bool>[3][];
        public NotifyValue<bool> DuckerMixerValues = new NotifyValue<bool>();
        public NotifyValue<bool>[] InAutoMixerValues;
        public NotifyValue<int> InAnCrouter = new NotifyValue<int>();
        
        public NotifyValue<int> InDuckerrouter = new NotifyValue<int>();

        public NotifyValue<string>[] InputChanName;

        public NotifyValue<bool>[] LocalMixerValues;
        public NotifyValue<bool> SplMixerValues = new NotifyValue<bool>();
        public NotifyValue<bool>[] RemoteMixerValues;

        #endregion

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is AecViewData;
        }

        /// <summary>
        /// Copies each local and remote mixer flag by index. The argument should pass CanPaste
        /// first, because any other type makes the cast null. Its arrays must also be at least as
        /// long as this instance's, since this instance's lengths set the loop bounds.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            AecViewData data = viewData as AecViewData;
            for (int i = 0; i < LocalMixerValues.Length; i++)
            {
                LocalMixerValues[i].Value = data.LocalMixerValues[i].Value;
            }

            for (int i = 0; i < RemoteMixerValues.Length; i++)
            {
                RemoteMixerValues[i].Value = data.RemoteMixerValues[i].Value;
            }
        }

        public override object Clone()
        {
            AecViewData ret = new AecViewData()
            {
                LocalMixerValues = InitCloneData(LocalMixerValues),
                RemoteMixerValues = InitCloneData(RemoteMixerValues)
            };
            ret.Paste(this);
            return ret;
        }
    }
}
