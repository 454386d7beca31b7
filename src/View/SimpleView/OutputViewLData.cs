/*
 * Holds the bindable state of an output channel, like OutputViewData but without clip and limit
 * indicators and without an InitParam step. Paste copies sensitivity, gain range and value,
 * pre-meter and mute from another OutputViewLData. Clone makes a new instance and calls Paste only
 * when MeterValue is set. It then swaps gain, valid gain, mute and pre-meter for clones of this
 * object's values. Every other member keeps the new instance's defaults.
 */
using Tiger.bas;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class OutputViewLData : ChanViewData<OutputViewLData>
    {
        #region Public Fields

        /// <summary>
        /// Built without range arguments, and nothing in this class sets its bounds.
        /// </summary>
        public NotifyValue<int> chanGain = new NotifyValue<int>();
        public NotifyValue<bool> DelayBypass = new NotifyValue<bool>();
        public NotifyValue<bool> EqualizerBypass = new NotifyValue<bool>();
        public NotifyValue<bool> InvertDisable = new NotifyValue<bool>();
        public NotifyValue<bool> LimitBypass = new NotifyValue<bool>();
        /// <summary>
        /// Only the 32 slots are created here; each element is null until filled elsewhere.
        /// </summary>
        public NotifyValue<bool>[] RecordEnabled = new NotifyValue<bool>[32];
        public NotifyValue<uint> RecordValued = new NotifyValue<uint>();
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>();
        /// <summary>
        /// Never assigned in this class, so it stays null unless set from outside.
        /// </summary>
        public NotifyValue<bool>[] Mix;
        
        public NotifyValue<bool> XoverBypass = new NotifyValue<bool>();

        #endregion Public Fields

        #region Public Properties

        public NotifyValue<string> ChanName { get; set; } = new NotifyValue<string>();

        public NotifyValue<bool> Delay_bypass { 
            get => DelayBypass;
            set => DelayBypass = value; }
        public NotifyValue<bool> Xover_bypass { get => XoverBypass;
            set => XoverBypass = value; }
        public NotifyValue<bool> Equalizer_bypass { get => EqualizerBypass;
            set => EqualizerBypass = value; }
        public NotifyValue<bool> Invert_disable {get => InvertDisable;
            set => InvertDisable = value; }
        public NotifyValue<bool> Limit_bypass { get => LimitBypass;
            set => LimitBypass = value; }
        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>();
        /// <summary>
        /// Nothing here creates it, so it stays null unless assigned through the setter. While it
        /// is null, Clone does not call Paste.
        /// </summary>
        public NotifyValue<float> MeterValue { get; set; }


        public NotifyValue<int> ValidChanGain { get; set; } = new NotifyValue<int>();

        public NotifyValue<int> ChanGain { get => chanGain; set => chanGain = value; }

        public NotifyValue<int> Sensitivity { get; set; } = new NotifyValue<int>();

        public NotifyValue<bool> IsPreMeter { get; set; } = new NotifyValue<bool>();
        

        #endregion
        
        /// <summary>
        /// The type test passes only for OutputViewLData or a derived type, so an OutputViewData
        /// cannot be pasted in.
        /// </summary>
        public override bool CanPaste(IViewData viewData)
        {
            return viewData is OutputViewLData;
        }

        public override void Paste(IViewData viewData)
        {
            OutputViewLData data = viewData as OutputViewLData;
            if (data == null) return;
            Sensitivity.Value = data.Sensitivity.Value;
            // The bounds are copied before the value.
            ChanGain.Max = data.ChanGain.max;
            ChanGain.min = data.ChanGain.min;
            ChanGain.Value = data.ChanGain.Value;
            IsPreMeter.Value = data.IsPreMeter.Value;
            Mute.Value = data.Mute.Value;
        }

        public override object Clone()
        {
            OutputViewLData ret = new OutputViewLData();
            if (MeterValue != null)
            {
                // Only Sensitivity from this Paste remains in the result, because the gain, mute
                // and pre-meter objects are replaced just below.
                ret.Paste(this);
            }
            ret.ChanNumber = ChanNumber;

            if (ChanGain != null)
            {
                ret.ChanGain =ChanGain.Clone() as NotifyValue<int>;
            }
            if (ValidChanGain != null)
            {
                ret.ValidChanGain = ValidChanGain.Clone() as NotifyValue<int>;
            }
            if (Mute != null)
            {
                ret.Mute = Mute.Clone() as NotifyValue<bool>;
            }
            // The result's MeterValue stays null, so cloning the clone never runs Paste and its
            // Sensitivity stays at the default.
            ret.IsPreMeter = IsPreMeter.Clone() as NotifyValue<bool>;
            return ret;
        }
    }
}
