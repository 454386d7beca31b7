/*
 * Code-behind for a per-channel view that edits a three-band crossover and limiter: two crossover
 * pairs with four corners, peak and RMS limiters per band, three band mixer gains, and three
 * gain-reduction meters. Each channel's settings live in one XoverLimtData taken from
 * XoverLimtDatas at Chnindex, and InitXoverLimit_Parameter moves the PropertyChanged subscriptions
 * onto that object, copies its limits into the text boxes and repaints the view. Control events
 * from text boxes, combo boxes, check boxes, radio buttons, held plus and minus buttons and graph
 * drags write into the data object. Its change notifications then drive the two refresh handlers,
 * which push values back to the controls and the graph. When this channel belongs to an output
 * link with more than one member, each refresh raises LinkEventHandle so that Link_EventHandle
 * pastes the data into every linked channel. IsInitParamter stops combo box, graph and link events
 * from writing back while a refresh is running.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using WpfApp.CustomControls;
using WpfApp.Configuration;
using WpfApp.Dspdiagram;

using static WpfApp.Dspdiagram.MultBandCompressor;
using WpfApp.HelpParamter;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// XoverLimiter.xaml 的交互逻辑
    /// </summary>
    public partial class XoverLimiter : BaseView
    {
        /// <summary>
        /// Twelve increment buttons. They are paired by index with delBtns only to wire the mouse
        /// handlers in init, so both lists must keep the same length and order.
        /// </summary>
        private List<Button> addBtns;
        private List<Button> delBtns;
        /// <summary>
        /// The plus or minus button currently held down. It is set on mouse down, cleared on mouse
        /// up, and read by ChangeValueData on every timer tick.
        /// </summary>
        public Button CurrentBtn { get; set; }
        /// <summary>
        /// Repeat timer for held buttons. A Windows Forms timer raises Tick on the thread that
        /// created it, so the tick handler runs on the UI thread and can change bound data
        /// directly.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Band selectors for the peak limiter. A selector's Tag, parsed as an int, is used as an
        /// index into PeakLimts and into this list, so for the selection to round-trip the tags
        /// must read 0, 1 and 2 in list order. The same holds for rmsSections.
        /// </summary>
        private List<RadioButton> peakSections;
        private List<RadioButton> rmsSections;
        /// <summary>
        /// Twelve numeric boxes. Txt_ValueChanged picks the target parameter for each one by
        /// comparing the sender against the named boxes.
        /// </summary>
        private List<customTextBox> customTextBoxes;
        /// <summary>
        /// A type box and a slope box for each of the four crossover corners.
        /// </summary>
        private List<ComboBox> comboBoxes;
        /// <summary>
        /// Six bypass boxes. For the four crossover corner boxes, the checked state is the inverse
        /// of the ByPass flag. For the peak and RMS limiter boxes, the checked state equals their
        /// bypass flag.
        /// </summary>
        private List<CheckBoxEx> bypassChecked;
        /// <summary>
        /// Channel selectors. A selector's Tag, parsed as an int, becomes Chnindex.
        /// </summary>
        private List<RadioButton> chnnRadioButton;
        /// <summary>
        /// Meter scales, bars and readouts. In each of these three lists, index 0 is low, 1 is mid
        /// and 2 is high, matching the three level values per channel that ChangeGR reads.
        /// </summary>
        private List<MarkDiagram> markDiagrams;
        private List<ProgressBar> progressBars;
        private List<TextBlock> textBlocks;
        /// <summary>
        /// Shared link settings. This is a public field, so assigning it directly skips the handler
        /// subscription that the LinkParameter setter performs.
        /// </summary>
        public LinkParameter _LinkParameter;
        public LinkParameter LinkParameter
        {
            get
            {
                return _LinkParameter;
            }

            set
            {
                _LinkParameter = value;
                if (_LinkParameter != null)
                {
                    // Removing the handler before adding it keeps exactly one subscription when
                    // the same object is assigned more than once.
                    _LinkParameter.LinkEventHandle -= Link_EventHandle;
                    _LinkParameter.LinkEventHandle += Link_EventHandle;
                }
            }
        }
        /// <summary>
        /// Index of the channel being edited. It selects the entry in XoverLimtDatas, the flag
        /// tested in LinkParameter.outputLink, and the offset into LevelDispaly, which holds three
        /// entries per channel.
        /// </summary>
        public int Chnindex;
        private List<XoverLimtData> _xoverLimtDatas;
        public XoverLimtData CurrXoverLimtData { get; set; }
        /// <summary>
        /// The object that currently holds this view's PropertyChanged subscriptions. It is kept so
        /// InitXoverLimit_Parameter can unsubscribe from it after CurrXoverLimtData has already
        /// moved to another object.
        /// </summary>
        private XoverLimtData boundXoverLimtData;
        public List<XoverLimtData> XoverLimtDatas
        {
            get
            {
                return _xoverLimtDatas;
            }
            set
            {
                _xoverLimtDatas = value;
                if (_xoverLimtDatas != null && _xoverLimtDatas.Count > 0)
                {
                    // Chnindex must already be a valid index into the new list. A null or empty
                    // list leaves the current data and its subscriptions unchanged.
                    CurrXoverLimtData = _xoverLimtDatas[Chnindex];
                    InitXoverLimit_Parameter();
                }
            }
        }
        /// <summary>
        /// Raised after a channel radio button switches channels, with the new Chnindex boxed as
        /// the sender and null event args.
        /// </summary>
        public event EventHandler ChnIndexChanged;
        public XoverLimiter()
        {
            InitializeComponent();
            // init must run after InitializeComponent, because it gathers the named controls into
            // lists and attaches handlers to them.
            init();
            ChangeLanuage();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void init()
        {
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 200; //设置计时器事件间隔为200毫秒
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Enabled = false; //设置计时器不可用
            timer.Stop();

            // The list order matters only for pairing with delBtns; ChangeValueData identifies
            // each button by reference.
            addBtns = new List<Button>() {
                btn_add_high_freq,btn_add_low_freq,btn_add_mid_highfreq,btn_add_mid_lowfreq,btn_add_peak_release,btn_add_peak_thres,
                btn_add_rms_attack,btn_add_rms_release,btn_add_rms_thres,btn_add_low_mixer,btn_add_mid_mixer,btn_add_high_mixer};
            delBtns = new List<Button>() {
                btn_del_high_freq,btn_del_low_freq,btn_del_mid_highfreq,btn_del_mid_lowfreq,btn_del_peak_release,btn_del_peak_thres,
                btn_del_rms_attack,btn_del_rms_release,btn_del_rms_thres,btn_del_low_mixer,btn_del_mid_mixer,btn_del_high_mixer};

            markDiagrams = new List<MarkDiagram>() { gr_L, gr_M, gr_H };
            foreach (var item in markDiagrams)
            {
                // Scale marks from -72 to 0 in steps of 12. The progress bars below use the same
                // span multiplied by 100.
                item.MarkValues = new int[] { -72, -60, -48, -36, -24, -12, 0 };
            }
            textBlocks = new List<TextBlock> { txt_L, txt_M, txtH };
            progressBars = new List<ProgressBar>() { pro_L, pro_M, pro_H };
            foreach (var item in progressBars)
            {
                // Each bar starts empty at its minimum, and ChangeGR fills it later. ChangeGR
                // offsets every bar by the first bar's Minimum, so all three bars must keep the
                // same range.
                item.Maximum = 0;
                item.Minimum = -7200;
                item.Value = -7200;
            }

            // The tunnelling Preview events are used because Button handles the bubbling left
            // mouse-down itself. Wiring both down and up gives press-and-hold repeat.
            for (int i = 0; i < addBtns.Count; i++)
            {
                addBtns[i].PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
                addBtns[i].PreviewMouseLeftButtonUp += Btn_PreviewMouseLeftButtonUp;

                delBtns[i].PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
                delBtns[i].PreviewMouseLeftButtonUp += Btn_PreviewMouseLeftButtonUp;
            }

            customTextBoxes = new List<customTextBox>() {
                txt_high_freq,txt_low_freq,txt_mid_highfreq,txt_mid_lowfreq,txt_peak_decay,txt_peak_thres,
                txt_rms_attack,txt_rms_decay,txt_rms_thres,
                txt_low_mixer,txt_mid_mixer,txt_high_mixer};
            foreach (var item in customTextBoxes)
            {
                item.ValueChanged += Txt_ValueChanged;
            }
            comboBoxes = new List<ComboBox>() { cbox_HSolpe, cbox_HType, cbox_LSolpe, cbox_LType, cbox_Mid_HSolpe, cbox_Mid_HType, cbox_Mid_LSolpe, cbox_Mid_LType };
            foreach (var item in comboBoxes)
            {
                item.SelectionChanged += Combox_SelectionChanged;
            }
            // The four crossover boxes and the two limiter boxes share one handler, which branches
            // on the sender.
            bypassChecked = new List<CheckBoxEx>() { chk_high_Bypass, chk_low_Bypass, chk_mid_highBypass, chk_mid_lowBypass, chk_PEAK_Bypass, chk_rms_Bypass };
            foreach (var item in bypassChecked)
            {
                // Checked and Unchecked both go to the same handler, which reads IsChecked to tell
                // them apart.
                item.Checked += Chk_Checked;
                item.Unchecked += Chk_Checked;
            }
            chnnRadioButton = new List<RadioButton>() { rad_chn1, rad_chn2, rad_chn3, rad_chn4 };
            foreach (var item in chnnRadioButton)
            {
                // Only Checked is wired, because unchecking the previously selected channel button
                // needs no action.
                item.Checked += Chnn_Checked;
            }

            peakSections = new List<RadioButton>() { rad_peak_low, rad_peak_mid, rad_peak_high };
            rmsSections = new List<RadioButton>() { rad_rms_low, rad_rms_mid, rad_rms_high };
            // Peak and RMS band buttons share one handler and one selected band. The loop indexes
            // rmsSections by the peak count, so both lists need the same length.
            for (int i = 0; i < peakSections.Count; i++)
            {
                peakSections[i].Checked += Limiter_Checked;
                rmsSections[i].Checked += Limiter_Checked;
            }

            // Frequencies dragged on the graph come back through Xoverlimit_ValueChanged.
            xoverlimit.ValueChanged += Xoverlimit_ValueChanged;

            // Both link boxes use one handler, and both checking and unchecking are written
            // through to the data.
            chk_link1.Checked += Chk_link_Checked;
            chk_link2.Checked += Chk_link_Checked;
            chk_link1.Unchecked += Chk_link_Checked;
            chk_link2.Unchecked += Chk_link_Checked;
        }
        /// <summary>
        /// chk_link2 sets the mid-high link flag, and any other sender sets the low-mid flag. The
        /// PropertyChanged raised by either flag reaches CurrXoverData_PropertyChanged, which
        /// passes the link state to the graph.
        /// </summary>
        private void Chk_link_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Equals(chk_link2))
            {
                CurrXoverLimtData.MidHighLinkEnable.Value = chk.IsChecked.Value;
            }
            else
            {
                CurrXoverLimtData.LowMidLinkEnable.Value = chk.IsChecked.Value;
            }
        }
        /// <summary>
        /// Detaches every bypass check box from its data context. Chnn_Checked does the same before
        /// it switches channels.
        /// </summary>
        public void ClearBtnDataContent()
        {
            foreach (var item in bypassChecked)
            {
                item.DataContext = null;
            }
        }
        /// <summary>
        /// Keeps the peak and RMS band selectors on the same band by matching Tag, then sets both
        /// PeakSection and RmsSection to that band. For example, checking rad_rms_mid with Tag "1"
        /// also checks the peak selector tagged "1" and sets both sections to 1. The refresh then
        /// shows the values from RmsLimts[1] and PeakLimts[1]. A Tag that is not an integer throws
        /// at int.Parse.
        /// </summary>
        private void Limiter_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rad = (RadioButton)sender;
            RadioButton _radpeak = peakSections.Find(d => d.Tag.Equals(rad.Tag));
            RadioButton _radrms = rmsSections.Find(d => d.Tag.Equals(rad.Tag));
            _radpeak.IsChecked = rad.IsChecked;
            _radrms.IsChecked = rad.IsChecked;

            CurrXoverLimtData.PeakSection.Value = int.Parse(rad.Tag.ToString());
            CurrXoverLimtData.RmsSection.Value = int.Parse(rad.Tag.ToString());
            // Called directly rather than relying on the section objects raising PropertyChanged,
            // so the boxes always show the chosen band.
            CurrLimitData_PropertyChanged(null, null);
        }

        private void Chnn_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rad = (RadioButton)sender;
            // Ignored until XoverLimtDatas has been assigned, and ignored for a button that is not
            // checked.
            if (XoverLimtDatas == null || !rad.IsChecked.Value) return;
            // The bypass boxes lose any data context before the data object changes underneath
            // them.
            foreach (var item in bypassChecked)
                item.DataContext = null;
            Chnindex = int.Parse(((RadioButton)sender).Tag.ToString());
            CurrXoverLimtData = _xoverLimtDatas[Chnindex];
            // Listeners are notified after CurrXoverLimtData has changed but before the controls
            // are repainted for the new channel.
            ChnIndexChanged?.Invoke(Chnindex, null);
            // Moves the subscriptions from the previous channel's data to the new one and repaints
            // every control.
            InitXoverLimit_Parameter();

            // The meters read a different slice of LevelDispaly for the new channel, so they are
            // redrawn without waiting for new level data.
            ChangeGR();
        }
        private void Chk_Checked(object sender, RoutedEventArgs e)
        {
            // During a factory reset, the four crossover boxes are forced unchecked and all six
            // captions are refreshed, but nothing is written to the data. Setting IsChecked to
            // false raises Unchecked, which re-enters this handler and takes the same branch.
            if (AddDeviceParameter.IsResetFactory)
            {
                foreach (var item in bypassChecked)
                {
                    if (!item.Equals(chk_rms_Bypass) && !item.Equals(chk_PEAK_Bypass))
                        item.IsChecked = false;
                    item.Content = item.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
                }
                return;
            }
            CheckBoxEx chk = (CheckBoxEx)sender;
            if (chk.Equals(chk_high_Bypass))
            {
                // The crossover corner boxes are inverted: checking chk_high_Bypass stores ByPass
                // as false. CurrXoverData_PropertyChanged then sets the box to the inverse of
                // false, which is checked, so the round trip is stable.
                CurrXoverLimtData.HighLowXover.HighCorner.ByPass.Value = !chk_high_Bypass.IsChecked.Value;

            }
            else if (chk.Equals(chk_low_Bypass))
            {
                CurrXoverLimtData.HighLowXover.LowCorner.ByPass.Value = !chk_low_Bypass.IsChecked.Value;
            }
            else if (chk.Equals(chk_mid_highBypass))
            {
                CurrXoverLimtData.MidXover.HighCorner.ByPass.Value = !chk_mid_highBypass.IsChecked.Value;
            }
            else if (chk.Equals(chk_mid_lowBypass))
            {
                CurrXoverLimtData.MidXover.LowCorner.ByPass.Value = !chk_mid_lowBypass.IsChecked.Value;
            }
            else if (chk.Equals(chk_rms_Bypass))
            {
                // The limiter boxes are not inverted, and they apply only to the band currently
                // selected by RmsSection or PeakSection.
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSBypass.Value = chk.IsChecked.Value;
            }
            else if (chk.Equals(chk_PEAK_Bypass))
            {
                CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].Bypass.Value = chk.IsChecked.Value;
            }
            // The caption follows the box: checked shows the Bypass text and unchecked shows the
            // Unbypass text, both in the current language.
            chk.Content = chk.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
        }
        private void Combox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SetCombox changes the selections during InitXoverLimit_Parameter, and this guard
            // keeps those changes from being written back.
            if (IsInitParamter)
                return;
            ComboBox cbox = (ComboBox)sender;
            // A selection of -1 appears when SetCombox clears a slope box for a filter type of 3
            // or more. No order is stored in that case.
            if (cbox.SelectedIndex < 0)
                return;
            if (cbox.Equals(cbox_HType))
            {
                // Type boxes store their index directly: 0 is Butterworth, 1 is Bessel and 2 is
                // Linkwitz-Riley, matching the switch in CurrXoverData_PropertyChanged.
                CurrXoverLimtData.HighLowXover.HighCorner.FType.Value = cbox.SelectedIndex;
            }
            else if (cbox.Equals(cbox_LType))
            {
                CurrXoverLimtData.HighLowXover.LowCorner.FType.Value = cbox.SelectedIndex;
            }
            else if (cbox.Equals(cbox_Mid_HType))
            {
                CurrXoverLimtData.MidXover.HighCorner.FType.Value = cbox.SelectedIndex;
            }
            else if (cbox.Equals(cbox_Mid_LType))
            {
                CurrXoverLimtData.MidXover.LowCorner.FType.Value = cbox.SelectedIndex;
            }
            else if (cbox.Equals(cbox_HSolpe))
            {
                // Slope boxes store odd orders: indexes 0, 1 and 2 become 1, 3 and 5. SetCombox
                // maps them back with (order - 1) / 2.
                CurrXoverLimtData.HighLowXover.HighCorner.FOrder.Value = cbox.SelectedIndex * 2 + 1;
            }
            else if (cbox.Equals(cbox_LSolpe))
            {
                CurrXoverLimtData.HighLowXover.LowCorner.FOrder.Value = cbox.SelectedIndex * 2 + 1;
            }
            else if (cbox.Equals(cbox_Mid_HSolpe))
            {
                CurrXoverLimtData.MidXover.HighCorner.FOrder.Value = cbox.SelectedIndex * 2 + 1;
            }
            else if (cbox.Equals(cbox_Mid_LSolpe))
            {
                CurrXoverLimtData.MidXover.LowCorner.FOrder.Value = cbox.SelectedIndex * 2 + 1;
            }
            // Re-selects all eight boxes from the data, so the shown choices match what was
            // stored.
            SetCombox();
        }

        /// <summary>
        /// Copies an edited box value into the parameter that box controls, converting it to that
        /// parameter's numeric type. Convert throws when the value does not fit the target type,
        /// for example a negative number passed to a UInt32 frequency.
        /// </summary>
        private void Txt_ValueChanged(object sender, EventArgs e)
        {
            customTextBox txt = (customTextBox)sender;
            if (txt.Equals(txt_high_freq))
            {
                CurrXoverLimtData.HighLowXover.HighCorner.Freq.Value = Convert.ToUInt32(txt.Value);
                return;
            }
            else if (txt.Equals(txt_low_freq))
            {
                CurrXoverLimtData.HighLowXover.LowCorner.Freq.Value = Convert.ToUInt32(txt.Value);
                return;
            }
            else if (txt.Equals(txt_mid_highfreq))
            {
                CurrXoverLimtData.MidXover.HighCorner.Freq.Value = Convert.ToUInt32(txt.Value);
                return;
            }
            else if (txt.Equals(txt_mid_lowfreq))
            {
                CurrXoverLimtData.MidXover.LowCorner.Freq.Value = Convert.ToUInt32(txt.Value);
                return;
            }
            else if (txt.Equals(txt_peak_decay))
            {
                // Limiter edits go only to the band chosen by PeakSection or RmsSection, not to
                // all three bands.
                CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LRelease.Value = Convert.ToUInt16(txt.Value);
                return;
            }
            else if (txt.Equals(txt_peak_thres))
            {
                CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LThresHold.Value = Convert.ToInt16(txt.Value);
                return;
            }
            else if (txt.Equals(txt_rms_attack))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSAttack.Value = Convert.ToUInt16(txt.Value);
                return;
            }
            else if (txt.Equals(txt_rms_decay))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSRelease.Value = Convert.ToUInt16(txt.Value);
                return;
            }
            else if (txt.Equals(txt_rms_thres))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSThresHold.Value = Convert.ToInt32(txt.Value);
                return;
            }
            else if (txt.Equals(txt_low_mixer))
            {
                // Mixer gains are indexed 0 for low, 1 for mid and 2 for high.
                CurrXoverLimtData.MixerGains[0].Value = Convert.ToInt16(txt.Value);
                return;
            }
            else if (txt.Equals(txt_mid_mixer))
            {
                CurrXoverLimtData.MixerGains[1].Value = Convert.ToInt16(txt.Value);
                return;
            }
            else if (txt.Equals(txt_high_mixer))
            {
                CurrXoverLimtData.MixerGains[2].Value = Convert.ToInt16(txt.Value);
            }
        }

        /// <summary>
        /// Releasing the mouse stops the repeat. Clearing CurrentBtn also makes any tick already
        /// queued do nothing.
        /// </summary>
        private void Btn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            timer.Enabled = false;
            timer.Stop();
            CurrentBtn = null;
        }

        /// <summary>
        /// One step is applied as soon as the button is pressed. The timer then repeats that step
        /// every 200 ms until the button is released.
        /// </summary>
        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CurrentBtn = (Button)sender;
            ChangeValueData();
            timer.Enabled = true;
            timer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Guards against a tick that arrives after the mouse-up handler has cleared the
            // button.
            if (CurrentBtn == null)
                return;
            ChangeValueData();
        }

        /// <summary>
        /// Applies one step for the held button: frequencies move by 10 per step and every other
        /// parameter by 1. For example, holding btn_add_low_freq for one second gives the initial
        /// step plus about five ticks, adding roughly 60. This method does no range check of its
        /// own. CurrentBtn must be non-null; the timer path checks this, but direct callers must
        /// check it themselves.
        /// </summary>
        public void ChangeValueData()
        {
            if (CurrentBtn.Equals(btn_add_high_freq))
            {
                CurrXoverLimtData.HighLowXover.HighCorner.Freq.Value += 10;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_low_freq))
            {
                CurrXoverLimtData.HighLowXover.LowCorner.Freq.Value += 10;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_mid_highfreq))
            {
                CurrXoverLimtData.MidXover.HighCorner.Freq.Value += 10;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_mid_lowfreq))
            {
                CurrXoverLimtData.MidXover.LowCorner.Freq.Value += 10;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_peak_release))
            {
                // Peak and RMS steps act only on the band that is currently selected.
                CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LRelease.Value += 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_peak_thres))
            {
                CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LThresHold.Value += 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_rms_attack))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSAttack.Value += 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_rms_release))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSRelease.Value += 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_rms_thres))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSThresHold.Value += 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_low_mixer))
            {
                CurrXoverLimtData.MixerGains[0].Value += 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_mid_mixer))
            {
                CurrXoverLimtData.MixerGains[1].Value += 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_add_high_mixer))
            {
                CurrXoverLimtData.MixerGains[2].Value += 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_high_freq))
            {
                CurrXoverLimtData.HighLowXover.HighCorner.Freq.Value -= 10;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_low_freq))
            {
                CurrXoverLimtData.HighLowXover.LowCorner.Freq.Value -= 10;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_mid_highfreq))
            {
                CurrXoverLimtData.MidXover.HighCorner.Freq.Value -= 10;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_mid_lowfreq))
            {
                CurrXoverLimtData.MidXover.LowCorner.Freq.Value -= 10;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_peak_release))
            {
                CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LRelease.Value -= 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_peak_thres))
            {
                CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LThresHold.Value -= 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_rms_attack))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSAttack.Value -= 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_rms_release))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSRelease.Value -= 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_rms_thres))
            {
                CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSThresHold.Value -= 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_low_mixer))
            {
                CurrXoverLimtData.MixerGains[0].Value -= 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_mid_mixer))
            {
                CurrXoverLimtData.MixerGains[1].Value -= 1;
                return;
            }
            else if (CurrentBtn.Equals(btn_del_high_mixer))
            {
                CurrXoverLimtData.MixerGains[2].Value -= 1;
                return;
            }

        }
        #region 逻辑控制



        /// <summary>
        /// 变换语言
        /// </summary>
        public void ChangeLanuage()
        {
            // Every caption is read from a LanguageConfig table at index LangCode, with units
            // appended where a value has them. Calling this method again after LangCode changes
            // re-labels the whole view.
            lbl_peak.Content = LanguageConfig.PEAKLimiter[LanguageConfig.LangCode];
            lbl_peak_thres.Content = LanguageConfig.Threshold[LanguageConfig.LangCode] + "(dBu)";
            lbl_peak_release.Content = LanguageConfig.Release[LanguageConfig.LangCode] + "(ms)";
            lbl_Low.Content = LanguageConfig.LowFreq[LanguageConfig.LangCode];
            lbl_Mid.Content = LanguageConfig.MidFreq[LanguageConfig.LangCode];
            lbl_High.Content = LanguageConfig.HighFreq[LanguageConfig.LangCode];
            rad_peak_low.Content = LanguageConfig.LowFreq[LanguageConfig.LangCode];
            rad_peak_mid.Content = LanguageConfig.MidFreq[LanguageConfig.LangCode];
            rad_peak_high.Content = LanguageConfig.HighFreq[LanguageConfig.LangCode];
            rad_rms_low.Content = LanguageConfig.LowFreq[LanguageConfig.LangCode];
            rad_rms_mid.Content = LanguageConfig.MidFreq[LanguageConfig.LangCode];
            rad_rms_high.Content = LanguageConfig.HighFreq[LanguageConfig.LangCode];
            lbl_rms.Content = LanguageConfig.RMSLimiter[LanguageConfig.LangCode];
            lbl_rms_thres.Content = LanguageConfig.Threshold[LanguageConfig.LangCode] + "(dBu)";
            lbl_rms_attack.Content = LanguageConfig.Attack[LanguageConfig.LangCode] + "(ms)";
            lbl_rms_ralease.Content = LanguageConfig.Release[LanguageConfig.LangCode] + "(ms)";
            lbl_freq1.Content = LanguageConfig.Lfreq[LanguageConfig.LangCode] + "(Hz)";
            lbl_freq2.Content = LanguageConfig.Hfreq[LanguageConfig.LangCode] + "(Hz)";
            lbl_freq3.Content = LanguageConfig.Lfreq[LanguageConfig.LangCode] + "(Hz)";
            lbl_freq4.Content = LanguageConfig.Hfreq[LanguageConfig.LangCode] + "(Hz)";
            lbl_type1.Content = LanguageConfig.LType[LanguageConfig.LangCode];
            lbl_type2.Content = LanguageConfig.HType[LanguageConfig.LangCode];
            lbl_type3.Content = LanguageConfig.LType[LanguageConfig.LangCode];
            lbl_type4.Content = LanguageConfig.HType[LanguageConfig.LangCode];
            lbl_slope1.Content = LanguageConfig.LSlope[LanguageConfig.LangCode];
            lbl_slope2.Content = LanguageConfig.HSlope[LanguageConfig.LangCode];
            lbl_slope3.Content = LanguageConfig.LSlope[LanguageConfig.LangCode];
            lbl_slope4.Content = LanguageConfig.HSlope[LanguageConfig.LangCode];
            lbl_link1.Content = LanguageConfig.tip_link[LanguageConfig.LangCode];
            lbl_link2.Content = LanguageConfig.tip_link[LanguageConfig.LangCode];
            chk_link1.Content = LanguageConfig.LinkLowMid[LanguageConfig.LangCode];
            chk_link2.Content = LanguageConfig.LinkMidHigh[LanguageConfig.LangCode];

            // Bypass captions depend on each box's current check state, so they must be refreshed
            // after check states change as well as after a language change.
            chk_low_Bypass.Content = chk_low_Bypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            chk_mid_lowBypass.Content = chk_mid_lowBypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            chk_mid_highBypass.Content = chk_mid_highBypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            chk_high_Bypass.Content = chk_high_Bypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            chk_PEAK_Bypass.Content = chk_PEAK_Bypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            chk_rms_Bypass.Content = chk_rms_Bypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];

            // These filter type names are shared by the items of all four type boxes.
            btwz1.Content = btwz2.Content = btwz3.Content = btwz4.Content = LanguageConfig.Butwrth[LanguageConfig.LangCode];
            belse1.Content = belse2.Content = belse3.Content = belse4.Content = LanguageConfig.Bessel[LanguageConfig.LangCode];
            lnk1.Content = lnk2.Content = lnk3.Content = lnk4.Content = LanguageConfig.Lnk_Ril[LanguageConfig.LangCode];

            lbl_mixer1.Content = lbl_mixer2.Content = lbl_mixer3.Content = LanguageConfig.XoverMixer[LanguageConfig.LangCode] + "(dB)";
        }
        /// <summary>
        /// Exposes the bypass list. Replacing the list does not move the handlers attached in init
        /// onto the new boxes.
        /// </summary>
        public List<CheckBoxEx> BypassChecked { get => bypassChecked; set => bypassChecked = value; }

        /// <summary>
        /// Detaches both refresh handlers from every parameter of CurrXoverLimtData. It must mirror
        /// Binding exactly, or a channel left subscribed would keep repainting this view.
        /// InitXoverLimit_Parameter points CurrXoverLimtData at the previously bound object before
        /// calling this method.
        /// </summary>
        private void UnBinding()
        {
            CurrXoverLimtData.RmsSection.PropertyChanged -= CurrLimitData_PropertyChanged;
            CurrXoverLimtData.PeakSection.PropertyChanged -= CurrLimitData_PropertyChanged;
            // The loop runs over PeakLimts.Count and indexes MixerGains and RmsLimts with the same
            // i, so those lists need at least as many entries.
            for (int i = 0; i < CurrXoverLimtData.PeakLimts.Count; i++)
            {
                CurrXoverLimtData.MixerGains[i].PropertyChanged -= CurrLimitData_PropertyChanged;
                CurrXoverLimtData.PeakLimts[i].Bypass.PropertyChanged -= CurrLimitData_PropertyChanged;
                CurrXoverLimtData.PeakLimts[i].LRelease.PropertyChanged -= CurrLimitData_PropertyChanged;
                CurrXoverLimtData.PeakLimts[i].LThresHold.PropertyChanged -= CurrLimitData_PropertyChanged;
                CurrXoverLimtData.RmsLimts[i].RMSAttack.PropertyChanged -= CurrLimitData_PropertyChanged;
                CurrXoverLimtData.RmsLimts[i].RMSRelease.PropertyChanged -= CurrLimitData_PropertyChanged;
                CurrXoverLimtData.RmsLimts[i].RMSThresHold.PropertyChanged -= CurrLimitData_PropertyChanged;
                CurrXoverLimtData.RmsLimts[i].RMSBypass.PropertyChanged -= CurrLimitData_PropertyChanged;
            }
            // Link flags and corner parameters feed the crossover handler. Sections, mixer gains
            // and limiter parameters feed the limiter handler.
            CurrXoverLimtData.LowMidLinkEnable.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidHighLinkEnable.PropertyChanged -= CurrXoverData_PropertyChanged;

            CurrXoverLimtData.HighLowXover.LowCorner.Freq.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.LowCorner.FType.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.LowCorner.FOrder.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.LowCorner.ByPass.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.HighCorner.Freq.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.HighCorner.FType.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.HighCorner.FOrder.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.HighCorner.ByPass.PropertyChanged -= CurrXoverData_PropertyChanged;

            CurrXoverLimtData.MidXover.LowCorner.Freq.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.LowCorner.FType.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.LowCorner.FOrder.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.LowCorner.ByPass.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.HighCorner.Freq.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.HighCorner.FType.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.HighCorner.FOrder.PropertyChanged -= CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.HighCorner.ByPass.PropertyChanged -= CurrXoverData_PropertyChanged;
        }
        /// <summary>
        /// Subscribes CurrXoverLimtData's parameters to the two refresh handlers, using the same
        /// split between crossover and limiter parameters that UnBinding removes.
        /// </summary>
        private void Binding()
        {
            CurrXoverLimtData.RmsSection.PropertyChanged += CurrLimitData_PropertyChanged;
            CurrXoverLimtData.PeakSection.PropertyChanged += CurrLimitData_PropertyChanged;
            for (int i = 0; i < CurrXoverLimtData.PeakLimts.Count; i++)
            {
                CurrXoverLimtData.MixerGains[i].PropertyChanged += CurrLimitData_PropertyChanged;
                CurrXoverLimtData.PeakLimts[i].Bypass.PropertyChanged += CurrLimitData_PropertyChanged;
                CurrXoverLimtData.PeakLimts[i].LRelease.PropertyChanged += CurrLimitData_PropertyChanged;
                CurrXoverLimtData.PeakLimts[i].LThresHold.PropertyChanged += CurrLimitData_PropertyChanged;
                CurrXoverLimtData.RmsLimts[i].RMSAttack.PropertyChanged += CurrLimitData_PropertyChanged;
                CurrXoverLimtData.RmsLimts[i].RMSRelease.PropertyChanged += CurrLimitData_PropertyChanged;
                CurrXoverLimtData.RmsLimts[i].RMSThresHold.PropertyChanged += CurrLimitData_PropertyChanged;
                CurrXoverLimtData.RmsLimts[i].RMSBypass.PropertyChanged += CurrLimitData_PropertyChanged;
            }
            CurrXoverLimtData.LowMidLinkEnable.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidHighLinkEnable.PropertyChanged += CurrXoverData_PropertyChanged;

            CurrXoverLimtData.HighLowXover.LowCorner.Freq.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.LowCorner.FType.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.LowCorner.FOrder.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.LowCorner.ByPass.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.HighCorner.Freq.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.HighCorner.FType.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.HighCorner.FOrder.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.HighLowXover.HighCorner.ByPass.PropertyChanged += CurrXoverData_PropertyChanged;

            CurrXoverLimtData.MidXover.LowCorner.Freq.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.LowCorner.FType.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.LowCorner.FOrder.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.LowCorner.ByPass.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.HighCorner.Freq.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.HighCorner.FType.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.HighCorner.FOrder.PropertyChanged += CurrXoverData_PropertyChanged;
            CurrXoverLimtData.MidXover.HighCorner.ByPass.PropertyChanged += CurrXoverData_PropertyChanged;
        }

        /// <summary>
        /// Rebinds the view to CurrXoverLimtData and repaints it. This method is called when the
        /// data list is assigned and when the channel changes.
        /// </summary>
        public void InitXoverLimit_Parameter()
        {
            // The flag stays set for the whole method. Combo box and graph events triggered by the
            // repaint are not written back, and this view's Link_EventHandle ignores the link
            // events the repaint raises.
            IsInitParamter = true;
            // UnBinding works on CurrXoverLimtData, so the property briefly points back at the
            // previously bound object and is then restored. This step is skipped on the first
            // call, when nothing is bound yet.
            if (boundXoverLimtData != null)
            {
                XoverLimtData curr = CurrXoverLimtData;
                CurrXoverLimtData = boundXoverLimtData;
                UnBinding();
                CurrXoverLimtData = curr;
            }
            // Running again for the same object unsubscribes and then subscribes, so handlers
            // never stack.
            Binding();
            boundXoverLimtData = CurrXoverLimtData;
            // These limits come from the band selected at this moment. Limiter_Checked changes
            // bands without running this method, so the limits stay those of the band that was
            // selected here.
            txt_rms_attack.MaxValue = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSAttack.max;
            txt_rms_attack.MinValue = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSAttack.min;
            txt_rms_decay.MaxValue = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSRelease.max;
            txt_rms_decay.MinValue = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSRelease.min;
            txt_rms_thres.MaxValue = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSThresHold.max;
            txt_rms_thres.MinValue = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSThresHold.min;
            txt_peak_decay.MaxValue = CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LRelease.max;
            txt_peak_decay.MinValue = CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LRelease.min;
            txt_peak_thres.MaxValue = CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LThresHold.max;
            txt_peak_thres.MinValue = CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LThresHold.min;

            txt_low_freq.MaxValue = CurrXoverLimtData.HighLowXover.LowCorner.Freq.max;
            txt_low_freq.MinValue = CurrXoverLimtData.HighLowXover.LowCorner.Freq.min;
            txt_high_freq.MaxValue = CurrXoverLimtData.HighLowXover.HighCorner.Freq.max;
            txt_high_freq.MinValue = CurrXoverLimtData.HighLowXover.HighCorner.Freq.min;
            txt_mid_highfreq.MaxValue = CurrXoverLimtData.MidXover.HighCorner.Freq.max;
            txt_mid_highfreq.MinValue = CurrXoverLimtData.MidXover.HighCorner.Freq.min;
            txt_mid_lowfreq.MaxValue = CurrXoverLimtData.MidXover.LowCorner.Freq.max;
            txt_mid_lowfreq.MinValue = CurrXoverLimtData.MidXover.LowCorner.Freq.min;
            txt_low_mixer.MaxValue = CurrXoverLimtData.MixerGains[0].max;
            txt_low_mixer.MinValue = CurrXoverLimtData.MixerGains[0].min;
            txt_mid_mixer.MaxValue = CurrXoverLimtData.MixerGains[1].max;
            txt_mid_mixer.MinValue = CurrXoverLimtData.MixerGains[1].min;
            txt_high_mixer.MaxValue = CurrXoverLimtData.MixerGains[2].max;
            txt_high_mixer.MinValue = CurrXoverLimtData.MixerGains[2].min;

            // Both handlers are called directly to paint the whole view once with the new
            // channel's values.
            CurrXoverData_PropertyChanged(null, null);
            CurrLimitData_PropertyChanged(null, null);
            IsInitParamter = false;
        }
        /// <summary>
        /// Pushes the crossover state into the graph, the frequency boxes, the corner bypass boxes,
        /// the link boxes and the combo boxes. It ignores its arguments, so it can be called with
        /// nulls.
        /// </summary>
        private void CurrXoverData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The graph receives the inverse of ByPass, the same sense as the corner check boxes.
            xoverlimit.HighBypass = !CurrXoverLimtData.HighLowXover.HighCorner.ByPass.Value;
            xoverlimit.HighFreq = (int)CurrXoverLimtData.HighLowXover.HighCorner.Freq.Value;
            // Only types 0 to 2 map to a graph filter type. Any other value leaves the graph's
            // previous filter type in place.
            switch (CurrXoverLimtData.HighLowXover.HighCorner.FType.Value)
            {
                case 0:
                    xoverlimit.HighFilType = FilterType.Butterworth;
                    break;
                case 1:
                    xoverlimit.HighFilType = FilterType.Bessel;
                    break;
                case 2:
                    xoverlimit.HighFilType = FilterType.LinkwitzRiley;
                    break;
            }
            // The graph's order is FOrder + 1: a stored order of 3 (slope index 1) is drawn as 4.
            xoverlimit.HighOct = CurrXoverLimtData.HighLowXover.HighCorner.FOrder.Value + 1;

            xoverlimit.LowBypass = !CurrXoverLimtData.HighLowXover.LowCorner.ByPass.Value;
            xoverlimit.LowFreq = (int)CurrXoverLimtData.HighLowXover.LowCorner.Freq.Value;
            switch (CurrXoverLimtData.HighLowXover.LowCorner.FType.Value)
            {
                case 0:
                    xoverlimit.LowFilType = FilterType.Butterworth;
                    break;
                case 1:
                    xoverlimit.LowFilType = FilterType.Bessel;
                    break;
                case 2:
                    xoverlimit.LowFilType = FilterType.LinkwitzRiley;
                    break;
            }
            xoverlimit.LowOct = CurrXoverLimtData.HighLowXover.LowCorner.FOrder.Value + 1;

            xoverlimit.MidHighBypass = !CurrXoverLimtData.MidXover.HighCorner.ByPass.Value;
            xoverlimit.MidHighFreq = (int)CurrXoverLimtData.MidXover.HighCorner.Freq.Value;
            switch (CurrXoverLimtData.MidXover.HighCorner.FType.Value)
            {
                case 0:
                    xoverlimit.MidHighFilType = FilterType.Butterworth;
                    break;
                case 1:
                    xoverlimit.MidHighFilType = FilterType.Bessel;
                    break;
                case 2:
                    xoverlimit.MidHighFilType = FilterType.LinkwitzRiley;
                    break;
            }
            xoverlimit.MidHighOct = CurrXoverLimtData.MidXover.HighCorner.FOrder.Value + 1;


            xoverlimit.MidLowBypass = !CurrXoverLimtData.MidXover.LowCorner.ByPass.Value;
            xoverlimit.MidLowFreq = (int)CurrXoverLimtData.MidXover.LowCorner.Freq.Value;
            switch (CurrXoverLimtData.MidXover.LowCorner.FType.Value)
            {
                case 0:
                    xoverlimit.MidLowFilType = FilterType.Butterworth;
                    break;
                case 1:
                    xoverlimit.MidLowFilType = FilterType.Bessel;
                    break;
                case 2:
                    xoverlimit.MidLowFilType = FilterType.LinkwitzRiley;
                    break;
            }
            xoverlimit.MidLowOct = CurrXoverLimtData.MidXover.LowCorner.FOrder.Value + 1;

            txt_low_freq.Value = CurrXoverLimtData.HighLowXover.LowCorner.Freq.Value;
            txt_high_freq.Value = CurrXoverLimtData.HighLowXover.HighCorner.Freq.Value;
            txt_mid_highfreq.Value = CurrXoverLimtData.MidXover.HighCorner.Freq.Value;
            txt_mid_lowfreq.Value = CurrXoverLimtData.MidXover.LowCorner.Freq.Value;

            // Checked means not bypassed, which is the inverse of the mapping Chk_Checked writes.
            chk_high_Bypass.IsChecked = !CurrXoverLimtData.HighLowXover.HighCorner.ByPass.Value;
            chk_low_Bypass.IsChecked = !CurrXoverLimtData.HighLowXover.LowCorner.ByPass.Value;
            chk_mid_highBypass.IsChecked = !CurrXoverLimtData.MidXover.HighCorner.ByPass.Value;
            chk_mid_lowBypass.IsChecked = !CurrXoverLimtData.MidXover.LowCorner.ByPass.Value;

            chk_link2.IsChecked = CurrXoverLimtData.MidHighLinkEnable.Value;
            chk_link1.IsChecked = CurrXoverLimtData.LowMidLinkEnable.Value;

            xoverlimit.IsLinkLowMid = CurrXoverLimtData.LowMidLinkEnable.Value;
            xoverlimit.IsLinkMidHigh = CurrXoverLimtData.MidHighLinkEnable.Value;
            SetCombox();

            // Without a LinkParameter, changes stay on this channel.
            if (LinkParameter == null)
                return;
            // Broadcasts only when IsHaveLink returns more than one entry for the link flags and
            // this channel's own flag is set. The current data is sent as the sender, and
            // Link_EventHandle copies it into each linked channel.
            if (AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1 && LinkParameter.outputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrXoverLimtData, null);
            }
        }
        /// <summary>
        /// Selects the type and slope boxes from the data. For example, an FOrder of 5 gives (5 -
        /// 1) / 2 = 2, and an FOrder of 0 gives -1 / 2, which C# truncates to 0. A type of 3 or
        /// more clears the slope box to -1, which Combox_SelectionChanged ignores.
        /// </summary>
        private void SetCombox()
        {

            cbox_HType.SelectedIndex = CurrXoverLimtData.HighLowXover.HighCorner.FType.Value;
            cbox_LType.SelectedIndex = CurrXoverLimtData.HighLowXover.LowCorner.FType.Value;
            cbox_Mid_LType.SelectedIndex = CurrXoverLimtData.MidXover.LowCorner.FType.Value;
            cbox_Mid_HType.SelectedIndex = CurrXoverLimtData.MidXover.HighCorner.FType.Value;
            if (CurrXoverLimtData.HighLowXover.HighCorner.FType.Value >= 3)
            {
                cbox_HSolpe.SelectedIndex = -1;
            }
            else
            {
                cbox_HSolpe.SelectedIndex = ((int)CurrXoverLimtData.HighLowXover.HighCorner.FOrder.Value - 1) / 2;
            }
            if (CurrXoverLimtData.HighLowXover.LowCorner.FType.Value >= 3)
            {
                cbox_LSolpe.SelectedIndex = -1;
            }
            else
            {
                cbox_LSolpe.SelectedIndex = ((int)CurrXoverLimtData.HighLowXover.LowCorner.FOrder.Value - 1) / 2;
            }
            if (CurrXoverLimtData.MidXover.HighCorner.FType.Value >= 3)
            {
                cbox_Mid_HSolpe.SelectedIndex = -1;
            }
            else
            {
                cbox_Mid_HSolpe.SelectedIndex = ((int)CurrXoverLimtData.MidXover.HighCorner.FOrder.Value - 1) / 2;
            }
            if (CurrXoverLimtData.MidXover.LowCorner.FType.Value >= 3)
            {
                cbox_Mid_LSolpe.SelectedIndex = -1;
            }
            else
            {
                cbox_Mid_LSolpe.SelectedIndex = ((int)CurrXoverLimtData.MidXover.LowCorner.FOrder.Value - 1) / 2;
            }
        }
        /// <summary>
        /// Pushes the mixer gains and the selected band's RMS and peak values into the boxes and
        /// limiter bypass boxes. It ignores its arguments, so it can be called with nulls.
        /// </summary>
        private void CurrLimitData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            txt_low_mixer.Value = CurrXoverLimtData.MixerGains[0].Value;
            txt_mid_mixer.Value = CurrXoverLimtData.MixerGains[1].Value;
            txt_high_mixer.Value = CurrXoverLimtData.MixerGains[2].Value;

            txt_rms_attack.Value = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSAttack.Value;
            txt_rms_decay.Value = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSRelease.Value;
            txt_rms_thres.Value = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSThresHold.Value;
            chk_rms_Bypass.IsChecked = CurrXoverLimtData.RmsLimts[CurrXoverLimtData.RmsSection.Value].RMSBypass.Value;

            chk_PEAK_Bypass.IsChecked = CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].Bypass.Value;
            txt_peak_decay.Value = CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LRelease.Value;
            txt_peak_thres.Value = CurrXoverLimtData.PeakLimts[CurrXoverLimtData.PeakSection.Value].LThresHold.Value;

            // Checking a band button can raise Limiter_Checked, which moves both sections to that
            // band, so the two sections end up on the same band.
            rmsSections[CurrXoverLimtData.RmsSection.Value].IsChecked = true;
            peakSections[CurrXoverLimtData.PeakSection.Value].IsChecked = true;
            if (LinkParameter == null)
                return;
            // Uses the same link broadcast rule as CurrXoverData_PropertyChanged.
            if (AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1 && LinkParameter.outputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrXoverLimtData, null);
            }
        }

        /// <summary>
        /// Copies all four frequencies from the graph into the data, casting each int to uint. The
        /// resulting PropertyChanged events repaint the boxes.
        /// </summary>
        private void Xoverlimit_ValueChanged(object sender, EventArgs e)
        {
            if (IsInitParamter)
                return;
            CurrXoverLimtData.HighLowXover.HighCorner.Freq.Value = (uint)xoverlimit.HighFreq;
            CurrXoverLimtData.HighLowXover.LowCorner.Freq.Value = (uint)xoverlimit.LowFreq;
            CurrXoverLimtData.MidXover.HighCorner.Freq.Value = (uint)xoverlimit.MidHighFreq;
            CurrXoverLimtData.MidXover.LowCorner.Freq.Value = (uint)xoverlimit.MidLowFreq;
        }

        /// <summary>
        /// Receives one channel's data and pastes it into every channel whose outputLink flag is
        /// set, including the channel that raised the event. Sending to the device is turned off
        /// during the copies and turned back on afterwards. Senders of any other type are ignored.
        /// </summary>
        private void Link_EventHandle(object sender, EventArgs e)
        {
            try
            {
                if (LinkParameter != null && !IsInitParamter)
                {
                    if (sender is XoverLimtData)
                    {
                        // The device entry is looked up by this view's IP and skipped if it is
                        // absent.
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                        XoverLimtData act = (XoverLimtData)sender;
                        for (int i = 0; i < LinkParameter.outputLink.Count; i++)
                        {
                            if (LinkParameter.outputLink[i])
                            {
                                // XoverLimtDatas must have at least as many entries as outputLink.
                                XoverLimtDatas[i].Paste(act);
                            }
                        }
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                    }
                }
            }
            catch
            {
                // The exception is swallowed. Sending is re-enabled only when the device is
                // online, and the init flag is cleared so later edits are not blocked.
                if (AddDeviceParameter.MainViewModelList.ContainsKey(IP) && AddDeviceParameter.MainViewModelList[IP].IsOnline)
                    AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                IsInitParamter = false;
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// Level values, three per channel, stored in channel order and scaled by 100 relative to
        /// the text readout.
        /// </summary>
        private short[] _LevelDispaly;
        public short[] LevelDispaly
        {
            get
            {
                return _LevelDispaly;
            }
            set
            {
                // Only a new array reference triggers a repaint. Changing entries of the same
                // array in place does not call ChangeGR.
                if (_LevelDispaly != value)
                {
                    _LevelDispaly = value;
                    ChangeGR();
                }
            }
        }
        /// <summary>
        /// Draws the three band meters for Chnindex from entries i + Chnindex * 3 of LevelDispaly;
        /// channel 2, for example, reads entries 6, 7 and 8. Each bar's value is the level's
        /// magnitude plus the minimum of -7200, so a level of -1200 gives 1200 - 7200 = -6000, with
        /// the text "-12.0". A level of 0 leaves the bar empty, and a magnitude of 7200 fills it.
        /// The array needs at least Chnindex * 3 + 3 entries.
        /// </summary>
        private void ChangeGR()
        {
            if (LevelDispaly == null)
                return;
            for (int i = 0; i < 3; i++)
            {
                progressBars[i].Value = Math.Abs(LevelDispaly[i + Chnindex * 3]) + progressBars[0].Minimum;
                textBlocks[i].Text = (LevelDispaly[i + Chnindex * 3] / 100f).ToString("f1");
            }
        }

        #endregion
    }
}
