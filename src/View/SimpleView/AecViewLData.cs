/*
 * A reduced form of the echo cancelling view data, with external mixer and bypass values, channel
 * names, and local and remote mixer arrays. Paste copies the local and remote flags element by
 * element. Clone builds matching arrays through InitCloneData before it calls Paste on the new
 * instance, because Paste indexes into arrays that must already exist.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class AecViewLData : ChanViewData<AecViewLData>  
    {
        #region Public Fields

        /// <summary>
        /// The outer array has three slots, and each inner array is null until it is assigned.
        /// </summary>
        public NotifyValue<bool>[][] ExtMixerValues = new NotifyValue<bool>[3][];
        public NotifyValue<bool>[] ExtBypass;
        public NotifyValue<bool>[] LocalMixerValues;
        public NotifyValue<string>[] InputChanName;
        public NotifyValue<bool>[] RemoteMixerValues;

        #endregion

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is AecViewLData;
        }

        public override void Paste(IViewData viewData)
        {
            AecViewLData data = viewData as AecViewLData;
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
           AecViewLData ret = new AecViewLData()
           {
               LocalMixerValues = InitCloneData(LocalMixerValues),
               RemoteMixerValues = InitCloneData(RemoteMixerValues)
           };
            ret.Paste(this);
            return ret;
        }
    }
}
