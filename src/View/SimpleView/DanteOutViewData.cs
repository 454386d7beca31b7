/*
 * Holds the bindable state of one channel for a simple view: its name, gain and valid gain, mute,
 * meter, sensitivity and processing-bypass flags, each wrapped in a NotifyValue. Paste copies a
 * subset of values from another instance of the same type. Clone builds a new instance from Paste
 * plus per-field clones.
 */
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class DanteOutViewData : ChanViewData<DanteOutViewData> 
    {
        public NotifyValue<string> ChanName { get; set; } = new NotifyValue<string>();

        public NotifyValue<bool>[] Mix;

        /// <summary>
        /// Public backing field for ChanGain, so reading or assigning either name touches the same
        /// object.
        /// </summary>
        public NotifyValue<int> chanGain = new NotifyValue<int>();
        public NotifyValue<int> ChanGain { get { return chanGain; } set { chanGain = value; } }
        public NotifyValue<int> ValidChanGain { get; set; } = new NotifyValue<int>();
        public NotifyValue<float> MeterValue { get; set; }

        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>();
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>();

        /// <summary>
        /// 声感度
        /// </summary>
        public NotifyValue<int> Sensitivity { get; set; } = new NotifyValue<int>();
        public NotifyValue<bool> IsPreMeter { get; set; } = new NotifyValue<bool>();


        public NotifyValue<bool> DelayBypass = new NotifyValue<bool>();
        public NotifyValue<bool> XoverBypass = new NotifyValue<bool>();
        public NotifyValue<bool> EqualizerBypass = new NotifyValue<bool>();
        public NotifyValue<bool> InvertDisable = new NotifyValue<bool>();
        public NotifyValue<bool> LimitBypass = new NotifyValue<bool>();

        /// <summary>
        /// The array has 32 slots whose elements start as null; nothing in this class fills them.
        /// </summary>
        public NotifyValue<bool>[] RecordEnabled = new NotifyValue<bool>[32];
        public NotifyValue<uint> RecordValued = new NotifyValue<uint>();

        /// <summary>
        /// These underscore-named properties alias the bypass fields above, so setting one replaces
        /// the object its matching field holds.
        /// </summary>
        public NotifyValue<bool> Delay_bypass { get { return DelayBypass; } set { DelayBypass = value; } }
        public NotifyValue<bool> Xover_bypass { get { return XoverBypass; } set { XoverBypass = value; } }
        public NotifyValue<bool> Equalizer_bypass { get { return EqualizerBypass; } set { EqualizerBypass = value; } }
        public NotifyValue<bool> Invert_disable { get { return InvertDisable; } set { InvertDisable = value; } }
        public NotifyValue<bool> Limit_bypass { get { return LimitBypass; } set { LimitBypass = value; } }

        public override bool CanPaste(IViewData viewData)
        {
            
            return viewData is DanteOutViewData;
        }
        /// <summary>
        /// Does nothing unless the source is a DanteOutViewData. Values are written into the
        /// existing NotifyValue objects rather than swapping the objects, so holders of these
        /// objects keep the same references.
        /// </summary>
        public override void Paste(IViewData viewData)
        {
            var data= viewData as DanteOutViewData;
            if (data != null)
            {
                Sensitivity.Value = data.Sensitivity.Value;
                // The gain range is copied before the gain value, so the value is written once the
                // source's bounds are in place.
                ChanGain.Max = data.ChanGain.max;
                ChanGain.min = data.ChanGain.min;
                ChanGain.Value = data.ChanGain.Value;
                IsPreMeter.Value = data.IsPreMeter.Value;
                Mute.Value = data.Mute.Value;
            }
       
        }

        public override object Clone()
        {

            DanteOutViewData viewData = new DanteOutViewData();
            // Paste runs only when MeterValue is set, and this class never sets it itself. Without
            // Paste, Sensitivity stays at its default in the copy.
            if (MeterValue != null)
            {
                viewData.Paste(this);
            }
            viewData.ChanNumber = ChanNumber;
            // These assignments replace the objects Paste wrote into with clones of this
            // instance's objects.
            if (ChanGain != null)
            {
                viewData.ChanGain = ChanGain.Clone() as NotifyValue<int>;
            }
            if (ValidChanGain != null)
            {
                viewData.ValidChanGain = ValidChanGain.Clone() as NotifyValue<int>;
            }
            if (Mute != null)
            {
                viewData.Mute = Mute.Clone() as NotifyValue<bool>;
            }
            // ChanName, MeterValue, Mix and the bypass and record fields are not copied and keep
            // the new instance's defaults.
            viewData.IsPreMeter = IsPreMeter.Clone() as NotifyValue<bool>;
           
            return viewData;
        }
    }
}
