/*
 * Holds the bindable state of one output channel as NotifyValue objects and copies it between
 * channels of this type. InitParam creates the meter value and resets gain, mute and the clip and
 * limit indicators. Paste writes another object's values into this object's existing NotifyValue
 * instances. Clone makes a new object, runs Paste only when MeterValue exists, then replaces most
 * entries with clones of this object's ones. Members named in neither Paste nor Clone, such as the
 * bypass flags, ChanName and the Mix and record arrays, keep the new object's defaults.
 */
using Tiger.bas;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class OutputViewData : ChanViewData<OutputViewData>
    {
        #region Public Fields

        //纯数字量，存储增益值的10倍，例如 -60 表示 -6dB的增益
        public NotifyValue<int> chanGain = new NotifyValue<int>(-720, 120, 0);

        public NotifyValue<bool> DelayBypass = new NotifyValue<bool>();
        public NotifyValue<bool> EqualizerBypass = new NotifyValue<bool>();
        public NotifyValue<bool> InvertDisable = new NotifyValue<bool>();
        public NotifyValue<bool> LimitBypass = new NotifyValue<bool>();
        /// <summary>
        /// Never assigned in this class, so it stays null unless set from outside.
        /// </summary>
        public NotifyValue<bool>[] Mix;
        /// <summary>
        /// Only the 32 slots are created here; each element is null until filled elsewhere.
        /// </summary>
        public NotifyValue<bool>[] RecordEnabled = new NotifyValue<bool>[32];
        public NotifyValue<uint> RecordValued = new NotifyValue<uint>();
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>();


        public NotifyValue<bool> XoverBypass = new NotifyValue<bool>();

        public NotifyValue<int> Clip = new NotifyValue<int>();

        public NotifyValue<int> PeakLimit = new NotifyValue<int>();

        public NotifyValue<int> RMSLimit = new NotifyValue<int>();

        #endregion Public Fields

        #region Public Properties

        public NotifyValue<string> ChanName { get; set; } = new NotifyValue<string>();
        /// <summary>
        /// Each underscore property reads and writes the same field as its PascalCase twin, so
        /// replacing the NotifyValue through either name changes what both return.
        /// </summary>
        public NotifyValue<bool> Delay_bypass { get => DelayBypass;
            set => DelayBypass = value; }
        public NotifyValue<bool> Xover_bypass { get => XoverBypass;
            set => XoverBypass = value; }
        public NotifyValue<bool> Equalizer_bypass { get => EqualizerBypass;
            set => EqualizerBypass = value; }
        public NotifyValue<bool> Invert_disable { get => InvertDisable;
            set => InvertDisable = value; }
        public NotifyValue<bool> Limit_bypass { get => LimitBypass;
            set => LimitBypass = value; }
        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>();
        /// <summary>
        /// Null until InitParam runs; Clone checks it to decide whether to call Paste.
        /// </summary>
        public NotifyValue<float> MeterValue { get; set; }

        public NotifyValue<int> ValidChanGain { get; set; } = new NotifyValue<int>();

        public NotifyValue<int> ChanGain { get => chanGain; set => chanGain = value; }

        public NotifyValue<int> Sensitivity { get; set; } = new NotifyValue<int>();

        public NotifyValue<bool> IsPreMeter { get; set; } = new NotifyValue<bool>();

        #endregion

        /// <summary>
        /// The type test passes only for OutputViewData or a type derived from it, so an
        /// OutputViewLData is refused.
        /// </summary>
        public override bool CanPaste(IViewData viewData)
        {
            return viewData is OutputViewData;
        }

        public override void Paste(IViewData viewData)
        {
            OutputViewData data = viewData as OutputViewData;
            if (data == null) return;
            Sensitivity.Value = data.Sensitivity.Value;
            // The range bounds are copied before the value.
            ChanGain.Max = data.ChanGain.max;
            ChanGain.min = data.ChanGain.min;
            ChanGain.Value = data.ChanGain.Value;
            IsPreMeter.Value = data.IsPreMeter.Value;
            Mute.Value = data.Mute.Value;
            Clip.Value = data.Clip.Value;
            PeakLimit.Value = data.PeakLimit.Value;
            RMSLimit.Value = data.RMSLimit.Value;
        }

        public override object Clone()
        {
            OutputViewData ret = new OutputViewData();
            if (MeterValue != null)
            {
                // Of what Paste copies, only Sensitivity survives in the result, because ChanGain,
                // Clip, PeakLimit, RMSLimit, Mute and IsPreMeter are replaced by clones below.
                // When MeterValue is null, the clone keeps its default Sensitivity.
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
            if (Clip != null)
            {
                ret.Clip = Clip.Clone() as NotifyValue<int>;
            }
            if (PeakLimit != null)
            {
                ret.PeakLimit = PeakLimit.Clone() as NotifyValue<int>;
            }
            if (RMSLimit != null)
            {
                ret.RMSLimit = RMSLimit.Clone() as NotifyValue<int>;
            }
            if (Mute != null)
            {
                ret.Mute = Mute.Clone() as NotifyValue<bool>;
            }
            ret.IsPreMeter = IsPreMeter.Clone() as NotifyValue<bool>;
            // The result's MeterValue is never set, so it is null and cloning the clone skips
            // Paste until InitParam runs on it.
            return ret;
        }

        /// <summary>
        /// Must run before MeterValue is used, since that is where it is created. It also resets
        /// ChanGain to the range -720 to 120 at 0, and Clip, PeakLimit and RMSLimit to the range 0
        /// to 1 at 0. For example, after a Paste that set ChanGain to 60, calling this puts it back
        /// to 0 and clears Invert_disable.
        /// </summary>
        public void InitParam()
        {
            if (MeterValue == null)
            {
                MeterValue = new NotifyValue<float>();
            }

            MeterValue.max = 2200f;
            MeterValue.min = -5000f;
            MeterValue.Value = -5000f;
            ChanGain.max = 120;
            ChanGain.min = -720;
            ChanGain.Value = 0;
            Mute.Value = false;
            Clip.max = 1;
            Clip.min = 0;
            Clip.Value = 0;
            PeakLimit.max = 1;
            PeakLimit.min = 0;
            PeakLimit.Value = 0;
            RMSLimit.max = 1;
            RMSLimit.min = 0;
            RMSLimit.Value = 0;
            Invert_disable.Value = false;
        }
    }
}
