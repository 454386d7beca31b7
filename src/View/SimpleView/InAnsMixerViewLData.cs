/*
 * Holds a channel's ANS mixer routing; the AnsLevel and Dante arrays are absent here. Copy and
 * clone transfer only the mixer row and the ducker and SPL flags.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class InAnsMixerViewLData : ChanViewData<InAnsMixerViewLData>
    {
        public NotifyValue<bool> ByPass = new NotifyValue<bool>();
        public NotifyValue<bool> DuckerMixerValues = new NotifyValue<bool>();
        public NotifyValue<int> InAnCrouter = new NotifyValue<int>();

        public NotifyValue<bool>[] InAncMixerValues;
        public NotifyValue<bool>[] InAutoMixerValues;
        public NotifyValue<int> InDuckerrouter = new NotifyValue<int>();

        public NotifyValue<bool>[] InDuckerMixerValues;
        public NotifyValue<string>[] InputChanName;
        public NotifyValue<bool>[] MixerValues;
        public NotifyValue<bool> SplMixerValues = new NotifyValue<bool>();


        /// <summary>
        /// Any InAnsMixerViewLData passes; sizes are not compared.
        /// </summary>
        public override bool CanPaste(IViewData viewData)
        {
            return viewData is InAnsMixerViewLData;
        }

        /// <summary>
        /// Requires an InAnsMixerViewLData source, an assigned MixerValues on this object, and a
        /// source array at least as long as this one.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            InAnsMixerViewLData inAfcMixerViewData = viewData as InAnsMixerViewLData;
            // The target's length drives the copy, and any extra source entries are ignored.
            for (int i = 0; i < MixerValues.Length; i++)
            {
                MixerValues[i].Value = inAfcMixerViewData.MixerValues[i].Value;
            }

            DuckerMixerValues.Value = inAfcMixerViewData.DuckerMixerValues.Value;
            SplMixerValues.Value = inAfcMixerViewData.SplMixerValues.Value;
        }

        public override object Clone()
        {
            // Fresh slots of matching length give Paste somewhere to write; ChanNumber is not
            // carried over.
            InAnsMixerViewLData inAfcMixerViewData = new InAnsMixerViewLData()
                {MixerValues = InitCloneData(MixerValues)};

            inAfcMixerViewData.Paste(this);
            return inAfcMixerViewData;
        }
    }
}
