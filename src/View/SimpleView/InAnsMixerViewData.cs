/*
 * Holds one channel's ANS mixer routing as arrays of on/off NotifyValues. Copy and clone act only
 * on the mixer row plus the ducker and SPL flags. AnsLevel, ByPass and the other arrays are not
 * transferred.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class InAnsMixerViewData : ChanViewData<InAnsMixerViewData>
    {
        public NotifyValue<short> AnsLevel = new NotifyValue<short>();
        public NotifyValue<bool> ByPass = new NotifyValue<bool>();
        public NotifyValue<bool> DuckerMixerValues = new NotifyValue<bool>();
        public NotifyValue<bool>[] DanteInAutoMixerValues;
        public NotifyValue<bool>[] DanteMixerValues;
        public NotifyValue<bool>[] DanteOutMixerValues;
        public NotifyValue<int> InAnCrouter = new NotifyValue<int>();

        public NotifyValue<bool>[] InAncMixerValues;
        public NotifyValue<bool>[] InAutoMixerValues;
        public NotifyValue<int> InDuckerrouter = new NotifyValue<int>();

        public NotifyValue<bool>[] InDuckerMixerValues;
        public NotifyValue<string>[] InputChanName;
        public NotifyValue<bool>[] MixerValues;
        public NotifyValue<bool> SplMixerValues = new NotifyValue<bool>();


        /// <summary>
        /// Accepts any InAnsMixerViewData without checking array sizes.
        /// </summary>
        public override bool CanPaste(IViewData viewData)
        {
            return viewData is InAnsMixerViewData;
        }

        /// <summary>
        /// Precondition: viewData is an InAnsMixerViewData, this object's MixerValues is assigned,
        /// and the source's MixerValues is no shorter.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            InAnsMixerViewData inAfcMixerViewData = viewData as InAnsMixerViewData;
            // Iterates over the target's entries; with 8 target slots, source entries 0 through 7
            // are read.
            for (int i = 0; i < MixerValues.Length; i++)
            {
                MixerValues[i].Value = inAfcMixerViewData.MixerValues[i].Value;
            }

            DuckerMixerValues.Value = inAfcMixerViewData.DuckerMixerValues.Value;
            SplMixerValues.Value = inAfcMixerViewData.SplMixerValues.Value;
        }

        public override object Clone()
        {
            // Builds fresh mixer slots of the same length before Paste fills them; the clone's
            // ChanNumber stays at its default of -1.
            InAnsMixerViewData inAfcMixerViewData = new InAnsMixerViewData()
                {MixerValues = InitCloneData(MixerValues)};

            inAfcMixerViewData.Paste(this);
            return inAfcMixerViewData;
        }
    }
}
