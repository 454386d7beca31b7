/*
 * Holds the bindable state of one input channel strip as NotifyValue cells and lets it be copied
 * between channels in two ways. Paste writes a source strip's values into this strip's existing
 * cells, while Clone builds a new strip whose cells are fresh clones. Neither one carries every
 * cell, so the bypass flags, Phant, ChanName, Sensitivity and Mix stay as the target has them.
 * InitParam resets the meter, gain, clip and compressor cells to their starting values, and
 * creates the meter cell first if it is absent.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace WpfApp.View.SimpleView
{
    public class InputViewData : ChanViewData<InputViewData>
    {
        public NotifyValue<string> ChanName { get; set; } = new NotifyValue<string>();

        public NotifyValue<bool>[] Mix;

        /// <summary>
        /// The public field and the ChanGain property share one cell, so assigning the property (as
        /// Clone does) replaces this field too. It starts at 0 within -720 to 120, the same figures
        /// InitParam restores.
        /// </summary>
        public NotifyValue<int> chanGain = new NotifyValue<int>(min : -720,max : 120,value:0);
        public NotifyValue<int> ChanGain { get { return chanGain; } set { chanGain = value; } }
        public NotifyValue<int> ValidChanGain { get; set; } = new NotifyValue<int>();
        /// <summary>
        /// Stays null until InitParam creates it or Clone copies a non-null source meter, so
        /// readers must check for null first, as Clone does.
        /// </summary>
        public NotifyValue<float> MeterValue { get; set; }

        public NotifyValue<bool> Mute = new NotifyValue<bool>();
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>();

        /// <summary>
        /// 声感度
        /// </summary>
        public NotifyValue<int> Sensitivity { get; set; } = new NotifyValue<int>();
        public NotifyValue<int> DisSensitivity { get; set; } = new NotifyValue<int>();
        public NotifyValue<bool> IsPreMeter { get; set; } = new NotifyValue<bool>();

        public NotifyValue<bool> AgcBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> CommpressBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> EqualizerBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> ExpanderBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> Invert = new NotifyValue<bool>(false);
        public NotifyValue<int> Clip { get; set; } = new NotifyValue<int>();
        public NotifyValue<int> CompState { get; set; } = new NotifyValue<int>();

        public NotifyValue<bool> Phant = new NotifyValue<bool>(false);
        public override bool CanPaste(IViewData viewData)
        {
            
            return viewData is InputViewData;
        }
        public override void Paste(IViewData viewData)
        {

           // A source of any other type yields null here, and the paste then does nothing.
           var data= viewData as InputViewData;
            if (data != null)
            {
                // Only these six values are copied, and they go into the existing cells, so
                // anything bound to this strip's cells keeps the same instances.
                ChanGain.Value = data.ChanGain.Value;
                IsPreMeter.Value = data.IsPreMeter.Value;
                Mute.Value = data.Mute.Value;
                Invert.Value = data.Invert.Value;
                Clip.Value = data.Clip.Value;
                CompState.Value = data.CompState.Value;
            }
        }

        public override object Clone()
        {
            var viewData = new InputViewData();

            // The copy's meter stays null when this strip has none, so a strip can be cloned
            // before InitParam has run.
            if (MeterValue!=null)
            {
                viewData.MeterValue = MeterValue.Clone() as NotifyValue<float>;
            }
            // Cells not handled below, such as ChanName, Sensitivity and the bypass flags, keep
            // the new object's defaults rather than this strip's values.
            viewData.ChanNumber = ChanNumber;
            viewData.IsPreMeter = IsPreMeter.Clone() as NotifyValue<bool>;
            if (ChanGain!=null)
            {
                viewData.ChanGain = ChanGain.Clone() as NotifyValue<int>;
            }
            viewData.Mute = Mute.Clone() as NotifyValue<bool>;
            viewData.Invert = Invert.Clone() as NotifyValue<bool>;
            viewData.Clip = Clip.Clone() as NotifyValue<int>;
            viewData.CompState = CompState.Clone() as NotifyValue<int>;
            return viewData;
        }

        /// <summary>
        /// 主要用于初始化metervalue，为了让界面瞬间加载好
        /// </summary>
        public void InitParam()
        {
            if (MeterValue == null)
            {
                MeterValue = new NotifyValue<float>();
            }
            // Each range is set before its value, so the value written lies inside the new range.
            // The meter starts at its lowest point, -5000.
            MeterValue.max = 2200;
            MeterValue.min = -5000;
            MeterValue.Value = -5000;
            ChanGain.max = 120;
            ChanGain.min = -720;
            ChanGain.Value = 0;
            Clip.max = 1;
            Clip.min = 0;
            Clip.Value = 0;
            CompState.max = 1;
            CompState.min = 0;
            CompState.Value = 0;
            Mute.Value = false;
            Invert.Value = false;
            return;
        }
    }
}
