/*
 * Holds the observable settings of one Dante input channel for a mixer view, and supports pasting
 * between channels and making copies. Paste copies only gain, pre-meter, mute and invert from
 * another channel of the same type. Clone copies those plus the meter value and channel number, so
 * the copy keeps default values for the bypass flags, name and the other fields.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class DanteInViewData : ChanViewData<DanteInViewData>
    {
        public NotifyValue<bool> AgcBypass = new NotifyValue<bool>(true);
        public NotifyValue<int> chanGain = new NotifyValue<int>(-7200, 1200, 0);
        public NotifyValue<bool> CommpressBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> EqualizerBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> ExpanderBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> Invert = new NotifyValue<bool>(false);
        public NotifyValue<bool> Mute = new NotifyValue<bool>();

        /// <summary>
        /// Has no initializer, so it stays null unless assigned; neither Paste nor Clone copies it.
        /// </summary>
        public NotifyValue<bool>[] Mix;
        public NotifyValue<bool> Phant = new NotifyValue<bool>(false);
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>();

        public NotifyValue<string> ChanName {get;set;} = new NotifyValue<string>();
        public NotifyValue<int> ValidChanGain { get; set; } = new NotifyValue<int>();
        /// <summary>
        /// Has no initializer and may be null, which is why Clone checks it before cloning.
        /// </summary>
        public NotifyValue<float> MeterValue { get; set; }
        public NotifyValue<int> Sensitivity { get; set; } = new NotifyValue<int>(); 
        /// <summary>
        /// The setter replaces the chanGain field itself, so a Clone result gets its own gain
        /// object.
        /// </summary>
        public NotifyValue<int> ChanGain
        {
            get { return chanGain; }
            set { chanGain = value; }
        }

        public NotifyValue<bool> IsPreMeter { get; set; } = new NotifyValue<bool>();

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is DanteInViewData;
        }

        public override void Paste(IViewData viewData)
        {
            // The as cast yields null for any other type, so Paste then does nothing.
            DanteInViewData inChanMixerData = viewData as DanteInViewData;
            if (inChanMixerData != null)
            {
                // Paste sets each Value, so this instance keeps its own NotifyValue objects.
                ChanGain.Value = inChanMixerData.ChanGain.Value;
                IsPreMeter.Value = inChanMixerData.IsPreMeter.Value;
                Mute.Value = inChanMixerData.Mute.Value;
                Invert.Value = inChanMixerData.Invert.Value;
            }
        }

        public override object Clone()
        {
            var mixerViewData = new DanteInViewData();
            if (MeterValue != null)
            {
                mixerViewData.MeterValue = MeterValue.Clone() as NotifyValue<float>;
            }
            mixerViewData.ChanNumber = ChanNumber;

            // Clone assigns cloned NotifyValue objects to the new instance, unlike Paste, which
            // only copies values.
            mixerViewData.IsPreMeter = IsPreMeter.Clone() as NotifyValue<bool>;
            if (ChanGain != null)
            {
                mixerViewData.ChanGain = ChanGain.Clone() as NotifyValue<int>;
            }

            mixerViewData.Mute = Mute.Clone() as NotifyValue<bool>;
            mixerViewData.Invert = Invert.Clone() as NotifyValue<bool>;
            return mixerViewData;
        }
    }
}
