/*
 * Edits one dynamic EQ band: seven numeric boxes with +/- buttons, a bypass checkbox, and filter
 * and mode combos, all tied two ways to a DEQFilter. Assigning EQFilter calls UpdateParamter,
 * which copies ranges and values into the controls and subscribes EQFilter_PropertyChanged to the
 * filter's parameters, so a later parameter change refreshes every control. User edits flow the
 * other way: the box, combo and checkbox handlers write straight into EQFilter. Holding a +/-
 * button steps a parameter once on press and again on each 200 ms timer tick until release.
 * EQFilter must be assigned before the bindings or any user input, and before init for band 0,
 * since these dereference it with no null check.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Tiger.bas;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// DyEqMode.xaml 的交互逻辑
    /// </summary>
    public partial class DyEqMode : UserControl
    {
        /// <summary>
        /// Raised with null args when the radio button becomes checked and after every bound
        /// parameter change, so listeners can re-read IsSelected and the filter.
        /// </summary>
        public event EventHandler SelectedChanged;      //选中状态改变时触发

        /// <summary>
        /// Used only to attach Txt_ValueChanged to all seven boxes.
        /// </summary>
        private List<customTextBox> textBoxes = null;   //textbox集合
        /// <summary>
        /// Zero-based band index set by init; only index 0 ties com_filter's enabled state to
        /// bypass.
        /// </summary>
        public int DeqIndex = 0;                        //当前DEQ的下标
        public string DeqContent { get; set; }          //当前DEQ的显示内容

        private Tiger.bas.DspParams.DEQFilter _EQFilter = null;          //当前EQ滤波器参数
        /// <summary>
        /// The +/- button currently held down, or null when none is; ChangeEqValue acts on it.
        /// </summary>
        private System.Windows.Controls.Button _CurrentButton = null;
        public System.Windows.Controls.Button CurrentButton                             //当前处理的btn
        {
            get
            {
                return this._CurrentButton;
            }
            set
            {
                this._CurrentButton = value;
            }
        }
        private List<System.Windows.Controls.Button> AddBtn;            //增加按钮的集合
        private List<System.Windows.Controls.Button> DelBtn;            //减少按钮的集合
        /// <summary>
        /// Windows Forms timer that drives the press-and-hold repeat by calling ChangeEqValue on
        /// each tick.
        /// </summary>
        private System.Windows.Forms.Timer Timer = null;                //定时器
        private bool isSelected = false;

        public DyEqMode()
        {
            InitializeComponent();
            // The three lists pair up by position: attack, freq, gain, Q, ratio, release, thres;
            // the gain controls edit Max_Effect.
            textBoxes = new List<customTextBox> { txt_attack, txt_freq, txt_gain, txt_Q, txt_ratio, txt_release, txt_thres };
            AddBtn = new List<System.Windows.Controls.Button>() { btn_add_attack, btn_add_freq, btn_add_gain, btn_add_Q, btn_add_ratio, btn_add_release, btn_add_thres };
            DelBtn = new List<System.Windows.Controls.Button>() { btn_del_attack, btn_del_freq, btn_del_gain, btn_del_Q, btn_del_ratio, btn_del_release, btn_del_thres };

            // Created stopped at 200 ms; after this, only StartOrStopTimer starts or stops it.
            Timer = new System.Windows.Forms.Timer();
            Timer.Interval = 200;
            Timer.Tick += Timer_Tick;
            Timer.Enabled = false;
            Timer.Stop();

            initEventHandle();

        }

        /// <summary>
        /// 定时器
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            ChangeEqValue();
        }


        /// <summary>
        /// 初始化点击事件
        /// </summary>
        private void initEventHandle()
        {
            // All + buttons share one pair of handlers, and so do all - buttons; ChangeEqValue
            // tells the buttons apart by reference.
            foreach (var v in AddBtn)
            {
                v.PreviewMouseLeftButtonUp += Add_PreviewMouseLeftButtonUp;
                v.PreviewMouseLeftButtonDown += Add_PreviewMouseLeftButtonDown;
            }

            foreach (var v in DelBtn)
            {
                v.PreviewMouseLeftButtonUp += Del_PreviewMouseLeftButtonUp;
                v.PreviewMouseLeftButtonDown += Del_PreviewMouseLeftButtonDown;
            }

            foreach (var v in textBoxes)
            {
                v.ValueChanged += Txt_ValueChanged;
            }

            // Only Checked is handled, so a radio button becoming unchecked raises nothing here.
            rad_selected.Checked += Rad_selected_Checked;
            // Checked and Unchecked both go to one handler, which reads IsChecked to decide.
            chk_bypass.Checked += Chk_bypass_Checked;
            chk_bypass.Unchecked += Chk_bypass_Checked;
            com_filter.SelectionChanged += Com_filter_SelectionChanged;
            com_mode.SelectionChanged += Com_mode_SelectionChanged;
        }


        /// <summary>
        /// 模式滤波设置事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Com_mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo index itself becomes the stored value, so the combo's item order defines
            // the encoding.
            EQFilter.Mode.Value = (byte)com_mode.SelectedIndex;
        }


        /// <summary>
        /// 滤波器类型设置事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Com_filter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EQFilter.Filter.Value = (byte)com_filter.SelectedIndex;
        }


        /// <summary>
        /// +号释放事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the button makes any later tick a no-op, because ChangeEqValue returns on
            // null.
            CurrentButton = null;
            StartOrStopTimer(false);
        }


        /// <summary>
        /// +号点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press applies one step at once, and each 200 ms tick repeats it while the button
            // is held. Example: holding + on frequency for one second gives the immediate +10 plus
            // about five ticks, about +60 in all.
            StartOrStopTimer(true);
            CurrentButton = (System.Windows.Controls.Button)sender;
            ChangeEqValue();
        }


        /// <summary>
        /// -号释放事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Del_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CurrentButton = null;
            StartOrStopTimer(false);
        }


        /// <summary>
        /// -号点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Del_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartOrStopTimer(true);
            CurrentButton = (System.Windows.Controls.Button)sender;
            ChangeEqValue();
        }


        /// <summary>
        /// 对应其中的一种状态时值改变
        /// </summary>
        public void ChangeEqValue()
        {
            // No button is held, so ticks that arrive after release end here and change nothing.
            if (CurrentButton == null)
            {
                return;
            }
            // Buttons are matched by reference through a fixed chain. Frequency and Q step by 10
            // and all others by 1, with no range check here; each result goes straight into the
            // parameter's Value.
            if (CurrentButton.Equals(btn_add_attack))
            {
                EQFilter.Attack.Value += 1;
            }
            else if (CurrentButton.Equals(btn_add_freq))
            {
                EQFilter.Freq.Value += 10;
            }
            else if (CurrentButton.Equals(btn_add_gain))
            {
                // The gain buttons drive Max_Effect.
                EQFilter.Max_Effect.Value += 1;
            }
            else if (CurrentButton.Equals(btn_add_Q))
            {
                EQFilter.QValue.Value += 10;
            }
            else if (CurrentButton.Equals(btn_add_ratio))
            {
                EQFilter.Ratio.Value += 1;
            }
            else if (CurrentButton.Equals(btn_add_release))
            {
                EQFilter.Release.Value += 1;
            }
            else if (CurrentButton.Equals(btn_add_thres))
            {
                EQFilter.Threshold.Value += 1;
            }
            else if (CurrentButton.Equals(btn_del_attack))
            {
                EQFilter.Attack.Value -= 1;
            }
            else if (CurrentButton.Equals(btn_del_freq))
            {
                EQFilter.Freq.Value -= 10;
            }
            else if (CurrentButton.Equals(btn_del_gain))
            {
                EQFilter.Max_Effect.Value -= 1;
            }
            else if (CurrentButton.Equals(btn_del_Q))
            {
                EQFilter.QValue.Value -= 10;
            }
            else if (CurrentButton.Equals(btn_del_ratio))
            {
                EQFilter.Ratio.Value -= 1;
            }
            else if (CurrentButton.Equals(btn_del_release))
            {
                EQFilter.Release.Value -= 1;
            }
            else if (CurrentButton.Equals(btn_del_thres))
            {
                EQFilter.Threshold.Value -= 1;
            }
        }


        /// <summary>
        /// 开始或停止定时器
        /// </summary>
        /// <param name="isStart"></param>
        public void StartOrStopTimer(bool isStart)
        {
            // Checking Enabled first means repeated calls with the same flag change nothing.
            if (isStart)
            {
                if (!Timer.Enabled)
                {
                    Timer.Enabled = true;
                    Timer.Start();
                }
            }
            else
            {
                if (Timer.Enabled)
                {
                    Timer.Enabled = false;
                    Timer.Stop();
                }
            }
        }


        /// <summary>
        /// bypass事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chk_bypass_Checked(object sender, RoutedEventArgs e)
        {
            // The mapping is inverted: a checked box stores ByPass false and an unchecked box
            // stores true. The caption shows the Bypass text when checked and the Unbypass text
            // otherwise.
            EQFilter.ByPass.Value = !chk_bypass.IsChecked.Value;
            chk_bypass.Content = chk_bypass.IsChecked.Value ?
                Configuration.LanguageConfig.Bypass[Configuration.LanguageConfig.LangCode] :
                Configuration.LanguageConfig.Unbypass[Configuration.LanguageConfig.LangCode];
        }


        /// <summary>
        /// textbox改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Txt_ValueChanged(object sender, EventArgs e)
        {
            // sender is cast without a check, so only the seven customTextBox controls may raise
            // this. Frequency converts to UInt32 and the rest to Int16; Convert throws
            // OverflowException for a value outside the target type's range.
            customTextBox txt = (customTextBox)sender;
            if (txt.Equals(txt_attack))
            {
                EQFilter.Attack.Value = Convert.ToInt16(txt.Value);
            }
            else if (txt.Equals(txt_freq))
            {
                EQFilter.Freq.Value = Convert.ToUInt32(txt.Value);
            }
            else if (txt.Equals(txt_gain))
            {
                EQFilter.Max_Effect.Value = Convert.ToInt16(txt.Value);
            }
            else if (txt.Equals(txt_Q))
            {
                EQFilter.QValue.Value = Convert.ToInt16(txt.Value);
            }
            else if (txt.Equals(txt_ratio))
            {
                EQFilter.Ratio.Value = Convert.ToInt16(txt.Value);
            }
            else if (txt.Equals(txt_release))
            {
                // A release value below its parameter minimum is rejected: the box is reset to the
                // stored Release value and nothing is written. Example: with a minimum of 10,
                // typing 5 restores the previous value.
                if (Convert.ToInt16(txt.Value) < EQFilter.Release.min)
                {
                    txt.Value = EQFilter.Release.Value;
                    return;
                }
                EQFilter.Release.Value = Convert.ToInt16(txt.Value);
            }
            else if (txt.Equals(txt_thres))
            {
                EQFilter.Threshold.Value = Convert.ToInt16(txt.Value);
            }
        }


        /// <summary>
        /// 单选框变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_selected_Checked(object sender, RoutedEventArgs e)
        {
            // This runs only on Checked, so it always stores true here; unchecking comes only from
            // the IsSelected setter.
            IsSelected = rad_selected.IsChecked.Value;
            SelectedChanged?.Invoke(this, null);
        }


        /// <summary>
        /// eq参数
        /// </summary>
        public Tiger.bas.DspParams.DEQFilter EQFilter
        {
            get
            {
                return this._EQFilter;
            }
            set
            {
                // Reassigning the same instance does nothing. A different value, null included, is
                // stored, but UpdateParamter binds and fills the controls only when it is
                // non-null.
                if (this._EQFilter != value)
                {
                    this._EQFilter = value;
                    UpdateParamter();
                    this.InvalidateVisual();     //重绘
                }
            }
        }


        /// <summary>
        /// 解除绑定
        /// </summary>
        public void UnBangDing()
        {
            // Throws if EQFilter is null. Removing a handler that was never added is a no-op,
            // which lets UpdateParamter call this before BangDing to avoid a double subscription.
            EQFilter.ByPass.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.Freq.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.Threshold.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.Release.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.Attack.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.Ratio.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.Filter.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.Mode.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.QValue.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.Max_Effect.PropertyChanged -= EQFilter_PropertyChanged;
            EQFilter.MixerGain.PropertyChanged -= EQFilter_PropertyChanged;
        }


        /// <summary>
        /// 绑定
        /// </summary>
        public void BangDing()
        {
            // Subscribes the one refresh handler to eleven parameters, MixerGain included even
            // though no control here shows it.
            EQFilter.ByPass.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.Freq.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.Threshold.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.Release.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.Attack.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.Ratio.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.Filter.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.Mode.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.QValue.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.Max_Effect.PropertyChanged += EQFilter_PropertyChanged;
            EQFilter.MixerGain.PropertyChanged += EQFilter_PropertyChanged;
        }


        /// <summary>
        /// 绑定事件触发的值变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EQFilter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any change to any bound parameter rewrites every control, not only the one that
            // changed.
            txt_attack.MaxValue = EQFilter.Attack.max;
            // Here the release box's lower limit follows the current attack value, while
            // UpdateParamter sets it from Release.min.
            txt_release.MinValue = EQFilter.Attack.Value;
            txt_ratio.MaxValue = EQFilter.Ratio.max;
            chk_bypass.IsChecked = !EQFilter.ByPass.Value;
            txt_attack.Value = EQFilter.Attack.Value;
            txt_freq.Value = EQFilter.Freq.Value;
            txt_gain.Value = EQFilter.Max_Effect.Value;
            txt_Q.Value = EQFilter.QValue.Value;
            txt_ratio.Value = EQFilter.Ratio.Value;
            txt_release.Value = EQFilter.Release.Value;
            txt_thres.Value = EQFilter.Threshold.Value;
            // Setting SelectedIndex raises SelectionChanged when the index differs, which writes
            // the same value back into Mode or Filter.
            com_mode.SelectedIndex = EQFilter.Mode.Value;
            com_filter.SelectedIndex = EQFilter.Filter.Value;
            // Mode can be chosen only while Ratio is at or below its minimum.
            com_mode.IsEnabled = EQFilter.Ratio.Value > EQFilter.Ratio.min ? false : true;
            // For band 0 the filter type can be edited only while the bypass box is unchecked,
            // that is while ByPass.Value is true; other bands always allow it.
            if (DeqIndex == 0)
            {
                com_filter.IsEnabled = !chk_bypass.IsChecked.Value;
            }
            else
            {
                com_filter.IsEnabled = true;
            }

            // Listeners also hear about every parameter change through SelectedChanged.
            SelectedChanged?.Invoke(this, null);
        }


        /// <summary>
        /// 更新UI数据（EQ参数改变，绑定解除和绑定，事件触发都可以调用这个方法更新页面）
        /// </summary>
        public void UpdateParamter()
        {
            // A null filter leaves the controls showing their previous values.
            if (null != EQFilter)
            {
                // Unbinding first keeps a single subscription per parameter when this runs again
                // for the same filter.
                UnBangDing();
                BangDing();
                chk_bypass.IsChecked = !EQFilter.ByPass.Value;
                // Each box gets its maximum and minimum before its value. If customTextBox limits
                // Value to its range, this order checks the new value against this filter's limits
                // rather than the previous ones.
                txt_attack.MaxValue = EQFilter.Attack.max;
                txt_attack.MinValue = EQFilter.Attack.min;
                txt_attack.Value = EQFilter.Attack.Value;
                txt_freq.MaxValue = EQFilter.Freq.max;
                txt_freq.MinValue = EQFilter.Freq.min;
                txt_freq.Value = EQFilter.Freq.Value;
                txt_gain.MaxValue = EQFilter.Max_Effect.max;
                txt_gain.MinValue = EQFilter.Max_Effect.min;
                txt_gain.Value = EQFilter.Max_Effect.Value;
                txt_Q.MaxValue = EQFilter.QValue.max;
                txt_Q.MinValue = EQFilter.QValue.min;
                txt_Q.Value = EQFilter.QValue.Value;
                txt_ratio.MaxValue = EQFilter.Ratio.max;
                txt_ratio.MinValue = EQFilter.Ratio.min;
                txt_ratio.Value = EQFilter.Ratio.Value;
                txt_release.MaxValue = EQFilter.Release.max;
                txt_release.MinValue = EQFilter.Release.min;
                txt_release.Value = EQFilter.Release.Value;
                txt_thres.MaxValue = EQFilter.Threshold.max;
                txt_thres.MinValue = EQFilter.Threshold.min;
                txt_thres.Value = EQFilter.Threshold.Value;
                com_mode.SelectedIndex = EQFilter.Mode.Value;
                com_filter.SelectedIndex = EQFilter.Filter.Value;
            }
        }


        /// <summary>
        /// 初始化选中EQ的颜色以及EQ的索引
        /// </summary>
        /// <param name="solid"></param>
        /// <param name="_CurrIndex"></param>
        public void init(System.Windows.Media.SolidColorBrush solid, int _CurrIndex)
        {
            rad_selected.Background = solid;
            DeqIndex = _CurrIndex;
            // The label is one-based: index 0 shows DEQ 1.
            rad_selected.Content = "DEQ " + (_CurrIndex + 1).ToString();
            DeqContent = "DEQ " + (_CurrIndex + 1).ToString();
            // This branch dereferences EQFilter for band 0, so the filter must be assigned before
            // init. The rule matches the one in EQFilter_PropertyChanged.
            if (DeqIndex == 0)
            {
                com_filter.IsEnabled = EQFilter.ByPass.Value;
            }
            else
            {
                com_filter.IsEnabled = true;
            }
        }


        /// <summary>
        /// 当前选中的EQ
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                // Pushing true to the radio button raises Checked, which re-enters this setter
                // with no change and raises SelectedChanged. Pushing false raises nothing.
                if (isSelected != value)
                {
                    this.isSelected = value;
                    this.rad_selected.IsChecked = isSelected;
                }
            }
        }


        /// <summary>
        /// 改变语言
        /// </summary>
        public void ChangeLanuage()
        {
            // Each text comes from the LanguageConfig table for the current LangCode, with a unit
            // appended where the value has one.
            lbl_mode.Content = Configuration.LanguageConfig.Mode[Configuration.LanguageConfig.LangCode];
            lbl_type.Content = Configuration.LanguageConfig.FIR[Configuration.LanguageConfig.LangCode]
                + Configuration.LanguageConfig.Type[Configuration.LanguageConfig.LangCode];
            lbl_thres.Content = Configuration.LanguageConfig.Threshold[Configuration.LanguageConfig.LangCode] + "(dB)";
            lbl_freq.Content = Configuration.LanguageConfig.Freq[Configuration.LanguageConfig.LangCode] + "(Hz)";
            lbl_ratio.Content = Configuration.LanguageConfig.Ratio[Configuration.LanguageConfig.LangCode];
            lbl_attack.Content = Configuration.LanguageConfig.Attack[Configuration.LanguageConfig.LangCode] + "(ms)";
            lbl_release.Content = Configuration.LanguageConfig.Release[Configuration.LanguageConfig.LangCode] + "(ms)";
            lbl_maxEfft.Content = Configuration.LanguageConfig.MaxEffect[Configuration.LanguageConfig.LangCode] + "(dB)";
            lbl_Q.Content = Configuration.LanguageConfig.BWUnit2[Configuration.LanguageConfig.LangCode];
            // Same state-dependent caption rule as Chk_bypass_Checked.
            chk_bypass.Content = chk_bypass.IsChecked.Value ?
                Configuration.LanguageConfig.Bypass[Configuration.LanguageConfig.LangCode] :
                Configuration.LanguageConfig.Unbypass[Configuration.LanguageConfig.LangCode];
        }
    }
}
