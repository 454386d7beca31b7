/*
 * Edits the shared settings of an output group in a dialog: group gain, mute, invert, a delay and
 * a ten-band parametric EQ. Assigning GroupParameter binds the controls to its OutputViewData,
 * EqViewData and XoverViewData.DelayParam. Assigning OutputGroupList watches each member output's
 * Mute and Invert_disable so the group buttons can show all, none or mixed. Values move both ways:
 * user input on knobs, sliders and text boxes writes into the model values, and model
 * PropertyChanged handlers push values back into the controls. Each band's controls sit at the
 * same index in ten-element lists and carry that index in Tag, so band i maps to EQFilter[i].
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tiger.bas;
using Tiger.bas.Core;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.HelpParamter;
using WpfApp.View.SimpleView;
using LanguageConfig = WpfApp.Configuration.LanguageConfig;

namespace WpfApp.Dialog
{
    /// <summary>
    /// EditOutGroupView.xaml 的交互逻辑
    /// </summary>
    public partial class EditOutGroupView : winbase
    {
        /// <summary>
        /// Per-band labels that name the width control currently shown, "BW" or "Q";
        /// SubValue_Changed sets their text and visibility at the same index as the other band
        /// lists.
        /// </summary>
        private List<Label> BW_Q_Lable;
        /// <summary>
        /// 组对象
        /// </summary>
        public List<OutputViewData> OutputGroupList
        {
            get { return _OutputGroupList; }
            // Each handler is removed before it is added, so assigning the same list or item again
            // leaves one subscription per member. InitGroupParameter then computes the starting
            // all, none or mixed state. A null list only stores null.
            set
            {
                _OutputGroupList = value;
                if (_OutputGroupList != null)
                {
                    foreach (var item in _OutputGroupList)
                    {
                        item.Mute.PropertyChanged -= Mute_PropertyChanged1;
                        item.Invert_disable.PropertyChanged -= Invert_PropertyChanged;

                        item.Mute.PropertyChanged += Mute_PropertyChanged1;
                        item.Invert_disable.PropertyChanged += Invert_PropertyChanged;
                    }
                    InitGroupParameter();
                }
            }
        }

        /// <summary>
        /// Both aggregate handlers ignore their sender and arguments, so calling them with nulls
        /// recomputes the group mute and invert state without waiting for an event.
        /// </summary>
        private void InitGroupParameter()
        {
            Mute_PropertyChanged1(null, null);
            Invert_PropertyChanged(null, null);
        }

        /// <summary>
        /// Counts members whose Invert_disable is true. Example with four members: 0 gives "+" with
        /// the unchecked background and sets the group value to false; 4 gives "-" with the checked
        /// background and sets it to true; 2 gives "+" with the mid background and leaves the group
        /// value unchanged.
        /// </summary>
        private void Invert_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (OutputGroupList == null)
            {
                return;
            }

            var total = OutputGroupList.Count;

            var num = 0;
            for (int i = 0; i < OutputGroupList.Count; i++)
            {
                if (OutputGroupList[i].Invert_disable.Value)
                {
                    num++;
                }
            }
            // An empty list has total 0 and num 0, so it takes this branch and clears the group
            // invert.
            if (num == 0)
            {
                chk_invert.Content = "+";
                chk_invert.Background = chk_invert.UnCheckedBackgroud;
                GroupParameter.OutputViewData.Invert_disable.Value = false;
            }
            else if (num == total)
            {
                chk_invert.Content = "-";
                chk_invert.Background = chk_invert.CheckedBackgroud;
                GroupParameter.OutputViewData.Invert_disable.Value = true;
            }
            else
            {
                chk_invert.Content = "+";
                chk_invert.Background = chk_invert.MidCheckedBackgroud;
            }
        }

        /// <summary>
        /// Uses the same all, none or mixed count as Invert_PropertyChanged but only changes the
        /// background, not the text. Writing the group Mute in the first two branches also fires
        /// Mute_PropertyChanged, which moves chk_mute to match.
        /// </summary>
        private void Mute_PropertyChanged1(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (OutputGroupList == null)
            {
                return;
            }
            var total = OutputGroupList.Count;

            var num = 0;
            for (int i = 0; i < OutputGroupList.Count; i++)
            {
                if (OutputGroupList[i].Mute.Value)
                {
                    num++;
                }
            }
            if (num == 0)
            {
                chk_mute.Background = chk_mute.UnCheckedBackgroud;
                GroupParameter.OutputViewData.Mute.Value = false;
            }
            else if (num == total)
            {
                chk_mute.Background = chk_mute.CheckedBackgroud;
                GroupParameter.OutputViewData.Mute.Value = true;
            }
            else
            {
                chk_mute.Background = chk_mute.MidCheckedBackgroud;
            }
        }

        /// <summary>
        /// 数据源
        /// </summary>
        public HelpParamter.GroupParameter GroupParameter
        {
            get { return _GroupParameter; }
            set
            {
                // A non-null value triggers InitParameter, which reads the new object's EQ, delay
                // and output data and rebinds every control to it.
                _GroupParameter = value;
                if (_GroupParameter != null)
                {
                    InitParameter();
                }
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public EditOutGroupView()
        {
            // InitializeComponent must run first, because every named control used below is
            // created by it.
            this.InitializeComponent();
            // The EQ diagram's vertical scale runs from -18 to 18, with a mark at each listed
            // value.
            dsp_Diagram.VerMarkValues = new float[] { -18, -15, -12, -8, -4, 0, 4, 8, 12, 15, 18 };
            dsp_Diagram.MaxDb = 18;
            dsp_Diagram.MinDb = -18;

            // The timer starts disabled at a 400 ms interval. Nothing in this class enables it.
            timerHelp = new System.Windows.Forms.Timer();
            timerHelp.Interval = 400; //设置计时器间隔为0.4秒
            timerHelp.Enabled = false; //设置计时器为不可用状态
            timerHelp.Tick += TimerHelp_Tick;

            // The order of each list defines the band index: position i in every list is the
            // control for the same band. The loop below writes that same position into Tag.
            checkBoxes = new List<CheckBoxEx>() { chn_bypass1,chn_bypass2,chn_bypass3,chn_bypass4,chn_bypass5,chn_bypass6,chn_bypass7,chn_bypass8,chn_bypass9,chn_bypass10};
            freqKnob = new List<Knob>() { Knob_Freq1, Knob_Freq2, Knob_Freq3, Knob_Freq4, Knob_Freq5, Knob_Freq6, Knob_Freq7, Knob_Freq8, Knob_Freq9, Knob_Freq10 };
            gainKnob = new List<Knob>() { Knob_Gain1, Knob_Gain2, Knob_Gain3, Knob_Gain4, Knob_Gain5, Knob_Gain6, Knob_Gain7, Knob_Gain8, Knob_Gain9, Knob_Gain10 };
            bwKnob = new List<Knob>() { Knob_BW1, Knob_BW2, Knob_BW3, Knob_BW4, Knob_BW5, Knob_BW6, Knob_BW7, Knob_BW8, Knob_BW9, Knob_BW10 };
            qValueKnob = new List<Knob>() { Knob_Q1, Knob_Q2, Knob_Q3, Knob_Q4, Knob_Q5, Knob_Q6, Knob_Q7, Knob_Q8, Knob_Q9, Knob_Q10 };
            freqTextBox = new List<customTextBox>() { txt_freq1, txt_freq2, txt_freq3, txt_freq4, txt_freq5, txt_freq6, txt_freq7, txt_freq8, txt_freq9, txt_freq10 };
            gainTextBox = new List<customTextBox>() { txt_gain1, txt_gain2, txt_gain3, txt_gain4, txt_gain5, txt_gain6, txt_gain7, txt_gain8, txt_gain9, txt_gain10 };
            bwTextBox = new List<customTextBox>() { txt_bw1, txt_bw2, txt_bw3, txt_bw4, txt_bw5, txt_bw6, txt_bw7, txt_bw8, txt_bw9, txt_bw10 };
            qValueTextBox = new List<customTextBox>() { txt_q1, txt_q2, txt_q3, txt_q4, txt_q5, txt_q6, txt_q7, txt_q8, txt_q9, txt_q10 };
            typeCombox = new List<ComboBox>() { combox_type1, combox_type2, combox_type3, combox_type4, combox_type5, combox_type6, combox_type7, combox_type8, combox_type9, combox_type10 };
            BW_Q_Lable = new List<Label>() { lbl_bw_q1,lbl_bw_q2,lbl_bw_q3,lbl_bw_q4,lbl_bw_q5,lbl_bw_q6,lbl_bw_q7,lbl_bw_q8,lbl_bw_q9,lbl_bw_q10};
            // InitEventHandle wires the single, non-band controls before the per-band loop runs.
            InitEventHandle();
            // The count of 10 is fixed here and in ChangeLanuage, so each band list must hold
            // exactly ten controls.
            for (int i = 0; i < 10; i++)
            {
                freqKnob[i].Tag = i;
                gainKnob[i].Tag = i;
                bwKnob[i].Tag = i;
                qValueKnob[i].Tag = i;
                freqTextBox[i].Tag = i;
                gainTextBox[i].Tag = i;
                bwTextBox[i].Tag = i;
                qValueTextBox[i].Tag = i;
                //编辑框按单元的刻度显示：频率0.1Hz，增益0.1dB，带宽(倍频程x100)，Q值(x10000，显示两位小数)
                freqTextBox[i].DecimalOffset = freqTextBox[i].ReserveNum = 1;
                gainTextBox[i].DecimalOffset = gainTextBox[i].ReserveNum = 1;
                bwTextBox[i].DecimalOffset = bwTextBox[i].ReserveNum = 2;
                qValueTextBox[i].DecimalOffset = 4;
                qValueTextBox[i].ReserveNum = 2;
                // The combo lists the names in AddDeviceParameter.typeName. Type_SelectionChanged
                // reads the chosen entry by index from typeVal, so the two arrays must line up.
                typeCombox[i].ItemsSource = AddDeviceParameter.typeName;
                typeCombox[i].Tag = i;
                freqKnob[i].ValueChanged += Freq_ValueChanged;
                gainKnob[i].ValueChanged += Gain_ValueChanged;
                bwKnob[i].ValueChanged += BW_ValueChanged;
                qValueKnob[i].ValueChanged += Q_Value_ValueChanged;

                // Releasing the mouse on any knob raises the same EQ_MouseUp callback as releasing
                // it on the diagram.
                freqKnob[i].PreviewMouseLeftButtonUp += Dsp_Diagram_MouseUp;
                gainKnob[i].PreviewMouseLeftButtonUp += Dsp_Diagram_MouseUp;
                bwKnob[i].PreviewMouseLeftButtonUp += Dsp_Diagram_MouseUp;
                qValueKnob[i].PreviewMouseLeftButtonUp += Dsp_Diagram_MouseUp;


                // Text box edits go to PEQView_ValueChanged, which moves the matching knob. The
                // knob's ValueChanged then writes the model.
                freqTextBox[i].ValueChanged += PEQView_ValueChanged;
                gainTextBox[i].ValueChanged += PEQView_ValueChanged;
                bwTextBox[i].ValueChanged += PEQView_ValueChanged;
                qValueTextBox[i].ValueChanged += PEQView_ValueChanged;
                typeCombox[i].SelectionChanged += Type_SelectionChanged;
            }
            for (int i = 0; i < checkBoxes.Count; i++)
            {
                // A check box's Tag is its band index. Section_Checked uses it to pick
                // EQFilter[i], and both Checked and Unchecked go through that handler.
                checkBoxes[i].Tag = i;
                checkBoxes[i].Checked += Section_Checked;
                checkBoxes[i].Unchecked += Section_Checked;
            }
            SysConfig.LanguageChanged -= SysConfig_LangugeChanged;
            SysConfig.LanguageChanged += SysConfig_LangugeChanged;
            // Labels are set before InitParameter. ChangeLanuage reads IsChecked.Value, so every
            // check box must hold true or false at this point.
            ChangeLanuage();
            InitParameter();
        }

        private void SysConfig_LangugeChanged(object sender, EventArgs e)
        {
            ChangeLanuage();
        }

        /// <summary>
        /// Looks up each label in the string tables by the current LangCode. The bypass captions
        /// follow each box's checked state, giving the same text that Section_Checked and
        /// Chn_allBypass_Checked set.
        /// </summary>
        public void ChangeLanuage()
        {
            lbl_eq.Content = LanguageConfig.INPEQ[LanguageConfig.LangCode];
            lbl_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            lbl_invert.Content = LanguageConfig.Invert[LanguageConfig.LangCode];
            lbl_delay.Content = LanguageConfig.Delay[LanguageConfig.LangCode];
            lbl_gain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            chn_allBypass.Content = (chn_allBypass.IsChecked.Value) ?
                LanguageConfig.AllBypass[LanguageConfig.LangCode] : LanguageConfig.unAllBypass[LanguageConfig.LangCode];
            btn_reset.Content = LanguageConfig.Reset[LanguageConfig.LangCode];
            lbl_freq.Content = LanguageConfig.FreqUnit[LanguageConfig.LangCode];
            lbl_eq_gain.Content = LanguageConfig.GainUnit[LanguageConfig.LangCode];
            rad_bw.Content = LanguageConfig.BWUnit1[LanguageConfig.LangCode];
            rad_Q.Content = LanguageConfig.BWUnit2[LanguageConfig.LangCode];
            for (int i = 0; i < 10; i++)
            {
                checkBoxes[i].Content = (checkBoxes[i].IsChecked.Value) ?
                    LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            }
        }

        #region 组音量
        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4. The integer goes
        /// into the model and is mirrored into txt_gain. If txt_gain raises ValueChanged on that
        /// set, PEQView_ValueChanged moves the slider onto the whole number.
        /// </summary>
        private void Silder_gain_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            GroupParameter.OutputViewData.ChanGain.Value = Convert.ToInt32(silder_gain.Value);
            txt_gain.Value = GroupParameter.OutputViewData.ChanGain.Value;
        }
        private void Chk_mute_Checked(object sender, RoutedEventArgs e)
        {
            // Writing the group Mute makes Mute_PropertyChanged set chk_mute.IsChecked back to the
            // same value.
            GroupParameter.OutputViewData.Mute.Value = chk_mute.IsChecked.Value;
        }
        #endregion

        private void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            // MainWindow raises DialogWindow to bring this dialog to the front.
            if (this != null)
            {
                Activate();
            }
        }

        private void Btn_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Border_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The window is dragged only while the left button is held during the move.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #region Init_parameter
        /// <summary>
        /// Starts with a default GroupParameter so the constructor's call to InitParameter has an
        /// object to read.
        /// </summary>
        private GroupParameter _GroupParameter = new GroupParameter();

        /// <summary>
        /// 组对象
        /// </summary>
        private List<OutputViewData> _OutputGroupList;
        /// <summary>
        /// 当前eq
        /// </summary>
        private EqViewData CurrEqViewData { get; set; }
        /// <summary>
        /// 当前delay
        /// </summary>
        private Tiger.bas.DspParams.Delay CurrDelayViewData { get; set; }
        #endregion

        private void InitParameter()
        {
            // CurrEqViewData and CurrDelayViewData must be set first, because InitPeq_parameter
            // and InitDelay_parameter read them and return early when they are null.
            CurrEqViewData = GroupParameter.EqViewData;
            CurrDelayViewData = GroupParameter.XoverViewData.DelayParam;
            // Keeps chk_mute in step with the group Mute when it changes elsewhere, for example
            // when Mute_PropertyChanged1 finds that all members agree.
            GroupParameter.OutputViewData.Mute.PropertyChanged += Mute_PropertyChanged;


            this.Title = GroupParameter.GroupName;
            txt_title.Content = LanguageConfig.OutputGroup[LanguageConfig.LangCode] + ":" + GroupParameter.GroupName;
            chk_mute.IsChecked = GroupParameter.OutputViewData.Mute.Value;
            // Maximum and Minimum are set before Value so the new value is not clamped to the
            // previous range.
            silder_gain.Maximum = GroupParameter.OutputViewData.ChanGain.max;
            silder_gain.Minimum = GroupParameter.OutputViewData.ChanGain.min;
            silder_gain.Value = GroupParameter.OutputViewData.ChanGain.Value;
            txt_gain.MaxValue = GroupParameter.OutputViewData.ChanGain.max;
            txt_gain.MinValue = GroupParameter.OutputViewData.ChanGain.min;
            txt_gain.Value = GroupParameter.OutputViewData.ChanGain.Value;

            InitPeq_parameter();
            InitDelay_parameter();


        }

        private void Mute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Setting IsChecked to the value it already holds raises no Checked or Unchecked, so
            // there is no round trip back into Chk_mute_Checked.
            chk_mute.IsChecked = GroupParameter.OutputViewData.Mute.Value;
        }

        private void InitEventHandle()
        {
            // Releasing either the delay slider or the gain slider raises Delay_Gain_MouseUp. The
            // two text boxes share PEQView_ValueChanged with the band text boxes.
            sildr_delay.ValueChanged += sildr_delay_ValueChanged;
            sildr_delay.PreviewMouseLeftButtonUp += Silder_delay_gain_PreviewMouseLeftButtonUp;

            chn_allBypass.Checked += Chn_allBypass_Checked;
            chn_allBypass.Unchecked += Chn_allBypass_Checked;
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;

            btn_close.PreviewMouseLeftButtonDown += Btn_close_PreviewMouseLeftButtonDown;
            MainWindow.DialogWindow -= MainWindow_DialogWindow;
            MainWindow.DialogWindow += MainWindow_DialogWindow;
            chk_mute.Checked += Chk_mute_Checked;
            chk_mute.Unchecked += Chk_mute_Checked;
            chk_invert.Checked += Chk_invert_Checked;
            chk_invert.Unchecked += Chk_invert_Checked;
            silder_gain.ValueChanged += Silder_gain_ValueChanged;
            silder_gain.PreviewMouseLeftButtonUp += Silder_delay_gain_PreviewMouseLeftButtonUp;
            txt_delay.ValueChanged += PEQView_ValueChanged;
            txt_gain.ValueChanged += PEQView_ValueChanged;
            dsp_Diagram.MouseUp += Dsp_Diagram_MouseUp;

            // Only Checked is handled. Because the two radio buttons form a pair, any switch
            // checks one of them, and Rad_BW_Q_Checked then reruns the band layout.
            rad_bw.Checked += Rad_BW_Q_Checked;
            rad_Q.Checked += Rad_BW_Q_Checked;

        }

        /// <summary>
        /// Finds which list holds the sender and copies its value to the matching knob or slider;
        /// that control's handler then writes the model. For txt_delay and txt_gain the Tag is not
        /// used for indexing.
        /// </summary>
        private void PEQView_ValueChanged(object sender, EventArgs e)
        {
            var pControl = (sender as customTextBox);
            int i = System.Convert.ToInt32(pControl.Tag);
            //频点
            if (freqTextBox.Contains(pControl))
            {
                freqKnob[i].Value = pControl.Value;
            }
            //增益
            else if (gainTextBox.Contains(pControl))
            {
                gainKnob[i].Value = pControl.Value;
            }
            //带宽
            else if (bwTextBox.Contains(pControl))
            {
                bwKnob[i].Value = pControl.Value;
            }
            //Q值
            else if (qValueTextBox.Contains(pControl))
            {
                qValueKnob[i].Value = pControl.Value;
            }

            else if (pControl.Equals(txt_delay))
            {
                sildr_delay.Value = pControl.Value;
            }

            else if (pControl.Equals(txt_gain))
            {
                silder_gain.Value = pControl.Value;
            }
        }

        private void Rad_BW_Q_Checked(object sender, RoutedEventArgs e)
        {
            // Reruns SubValue_Changed for each filter so the BW or Q controls follow the radio
            // choice, using each band's current SubType.
            for (int i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                SubValue_Changed(i, CurrEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
        }

        private void Silder_delay_gain_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The callback gets null sender and arguments. If no callback is assigned, nothing
            // happens.
            this.GroupParameter.Delay_Gain_MouseUp?.Invoke(null, null);
        }

        private void Dsp_Diagram_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The diagram and all four knob kinds route here, so one EQ_MouseUp callback covers
            // every EQ mouse release.
            this.GroupParameter.EQ_MouseUp?.Invoke(null, null);
        }

        private void Chk_invert_Checked(object sender, RoutedEventArgs e)
        {
            // Writing the group Invert_disable does not change the member outputs here; it only
            // stores the group value.
            GroupParameter.OutputViewData.Invert_disable.Value = (chk_invert.IsChecked.Value);
        }

        private void Txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return acts. txt_gain feeds silder_gain with argument 1, and any other box
            // feeds sildr_delay with argument 2.
            if (e.Key == Key.Return)
            {
                var box = (sender as System.Windows.Controls.TextBox);
                if (box == txt_gain)
                {
                    AddDeviceParameter.GetSliderValue(silder_gain, box, 1);
                }
                else
                {
                    AddDeviceParameter.GetSliderValue(sildr_delay, box, 2);
                }
            }
        }

        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The reset runs only if the confirmation dialog returns true.
            if (MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.isResetParamter[LanguageConfig.LangCode], true))
            {
                // FlattenAll and isInitData are set before InitFilter resets the band list and
                // ByPassAll is set, then both are cleared. Code that reads them sees them true
                // only during these steps.
                CurrEqViewData.EqParam.FlattenAll.Value = true;
                GroupParameter.isInitData = true;
                AddDeviceParameter.InitFilter(CurrEqViewData.EqParam.EQFilter);
                CurrEqViewData.EqParam.ByPassAll.Value = true;
                CurrEqViewData.EqParam.FlattenAll.Value = false;  
                GroupParameter.isInitData = false;
            }
        }

        private void Chn_allBypass_Checked(object sender, RoutedEventArgs e)
        {
            // The caption and the model follow the same IsChecked value. ByPassAll_PropertyChanged
            // then sets IsChecked to that same value, which changes nothing.
            chn_allBypass.Content = (chn_allBypass.IsChecked.Value) ?
                LanguageConfig.AllBypass[LanguageConfig.LangCode] : LanguageConfig.unAllBypass[LanguageConfig.LangCode];
            CurrEqViewData.EqParam.ByPassAll.Value = chn_allBypass.IsChecked.Value;
        }

        #region 线延时
        /// <summary>
        /// 初始化线延参数
        /// </summary>
        private void InitDelay_parameter()
        {
            if (CurrDelayViewData == null)
            {
                return;
            }
            // The handler is removed before the controls are loaded and added back after. Repeated
            // init then keeps one subscription, and setting sildr_delay.Value here, which writes
            // USec through sildr_delay_ValueChanged, does not loop back through
            // USec_PropertyChanged.
            CurrDelayViewData.USec.PropertyChanged -= USec_PropertyChanged;
            // Range is set before Value for the slider and the text box, so the loaded value is
            // not clamped to the old limits.
            sildr_delay.Maximum = CurrDelayViewData.USec.max;
            sildr_delay.Minimum = CurrDelayViewData.USec.min;
            sildr_delay.Value = CurrDelayViewData.USec.Value;
            txt_delay.MaxValue = CurrDelayViewData.USec.max;
            txt_delay.MinValue = CurrDelayViewData.USec.min;
            txt_delay.Value = CurrDelayViewData.USec.Value;
            CurrDelayViewData.USec.PropertyChanged += USec_PropertyChanged;
        }

        private void USec_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the slider is set here. Its ValueChanged handler then updates txt_delay.
            sildr_delay.Value = CurrDelayViewData.USec.Value;
        }

        #region 控件

        /// <summary>
        /// Per-band enable boxes: a checked box means the filter is not bypassed, the inverse of
        /// EQFilter[i].ByPass.
        /// </summary>
        private List<CheckBoxEx> checkBoxes;
        private List<Knob> freqKnob;
        private List<Knob> gainKnob;
        private List<Knob> bwKnob;
        private List<Knob> qValueKnob;
        private List<customTextBox> freqTextBox;
        private List<customTextBox> gainTextBox;
        private List<customTextBox> bwTextBox;
        private List<customTextBox> qValueTextBox;
        private List<ComboBox> typeCombox;
        private Button CurrBtn;
        private System.Windows.Forms.Timer timerHelp;
        #endregion

        private void TimerHelp_Tick(object sender, EventArgs e)
        {
        }

        private void sildr_delay_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurrDelayViewData != null)
            {
                // Convert.ToUInt16 rounds to the nearest whole number (half to even). The text box
                // then shows the stored model value, not the raw slider position.
                CurrDelayViewData.USec.Value = Convert.ToUInt16(sildr_delay.Value);
                txt_delay.Value = CurrDelayViewData.USec.Value;
            }
        }

        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The combo's Tag is its band index.
            ComboBox tmpControl = (sender as ComboBox);
            int i = System.Convert.ToInt32(tmpControl.Tag);

            // The selected position is looked up in AddDeviceParameter.typeVal. The model change
            // fires SubType_PropertyChanged, which resyncs every combo and reruns the band layout.
            CurrEqViewData.EqParam.EQFilter[i].SubType.Value = AddDeviceParameter.typeVal[tmpControl.SelectedIndex];
        }

        /// <summary>
        /// Example: a knob at 1000.6 stores 1001 as Freq through Convert.ToUInt32, and the text box
        /// shows 1001. The model change then fires Freq_PropertyChanged, which resets all ten
        /// frequency knobs from the model.
        /// </summary>
        private void Freq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var pControl = (sender as Knob);

            int i = System.Convert.ToInt32(pControl.Tag);

            CurrEqViewData.EqParam.EQFilter[i].Freq.Value = Convert.ToUInt32(pControl.Value);

            freqTextBox[i].Value = CurrEqViewData.EqParam.EQFilter[i].Freq.Value;
        }

        /// <summary>
        /// The gain knob value is rounded to an int for the model, and the text box shows the
        /// stored value.
        /// </summary>
        private void Gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var pControl = (sender as Knob);

            int i = System.Convert.ToInt32(pControl.Tag);

            CurrEqViewData.EqParam.EQFilter[i].Gain.Value = Convert.ToInt32(pControl.Value);

            gainTextBox[i].Value = CurrEqViewData.EqParam.EQFilter[i].Gain.Value;
        }

        /// <summary>
        /// The BW knob and text box are bound to the model's QValue field, while the Q controls use
        /// Q_Value.
        /// </summary>
        private void BW_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var pControl = (sender as Knob);

            int i = System.Convert.ToInt32(pControl.Tag);

            CurrEqViewData.EqParam.EQFilter[i].QValue.Value = Convert.ToInt32(pControl.Value);

            bwTextBox[i].Value = CurrEqViewData.EqParam.EQFilter[i].QValue.Value;
        }

        /// <summary>
        /// The Q knob writes Q_Value, rounded to an int, and mirrors it into the Q text box, which
        /// shows it with DecimalOffset 4.
        /// </summary>
        private void Q_Value_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var pControl = (sender as Knob);

            int i = System.Convert.ToInt32(pControl.Tag);

            CurrEqViewData.EqParam.EQFilter[i].Q_Value.Value = Convert.ToInt32(pControl.Value);

            qValueTextBox[i].Value = CurrEqViewData.EqParam.EQFilter[i].Q_Value.Value;
        }

        private void Section_Checked(object sender, RoutedEventArgs e)
        {
            var pControl = (sender as CheckBoxEx);
            // The caption is updated even when no EQ data is bound; only the model write is
            // skipped when CurrEqViewData is null.
            pControl.Content = (pControl.IsChecked.Value) ?
                LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            int i = System.Convert.ToInt32(pControl.Tag);
            if (CurrEqViewData == null) return;
            // ByPass is stored as the inverse of the check box: checked means active.
            CurrEqViewData.EqParam.EQFilter[i].ByPass.Value = !pControl.IsChecked.Value;
        }

        /// <summary>
        /// Loads every band's controls from EqParam and subscribes to model changes. EQFilter.Count
        /// indexes the ten-entry control lists, so EqParam must hold at most ten filters.
        /// </summary>
        private void InitPeq_parameter()
        {
            if (CurrEqViewData == null)
            {
                return;
            }
            dsp_Diagram.PeqParam = CurrEqViewData.EqParam;
            chn_allBypass.IsChecked = CurrEqViewData.EqParam.ByPassAll.Value;
            // Remove before add keeps a single subscription when GroupParameter is assigned more
            // than once.
            CurrEqViewData.EqParam.ByPassAll.PropertyChanged -= ByPassAll_PropertyChanged;
            CurrEqViewData.EqParam.ByPassAll.PropertyChanged += ByPassAll_PropertyChanged;
            for (int i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                // All band handlers are detached before the controls are loaded. Setting knob
                // values here fires the knob handlers, which write the model, and with these
                // detached those writes do not trigger all-band refreshes while the lists are half
                // filled.
                CurrEqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged -= Bypass_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Freq.PropertyChanged -= Freq_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Gain.PropertyChanged -= Gain_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].QValue.PropertyChanged -= QValue_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].SubType.PropertyChanged -= SubType_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Q_Value.PropertyChanged -= Q_Value_PropertyChanged;

                // The check box shows the inverse of ByPass, matching Section_Checked.
                checkBoxes[i].IsChecked = !CurrEqViewData.EqParam.EQFilter[i].ByPass.Value;
                // On every knob and text box, Maximum and Minimum come before Value so the loaded
                // value lands inside the new range.
                freqKnob[i].Maximum = CurrEqViewData.EqParam.EQFilter[i].Freq.max;
                freqKnob[i].Minimum = CurrEqViewData.EqParam.EQFilter[i].Freq.min;
                freqKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Freq.Value;
                freqTextBox[i].MaxValue = CurrEqViewData.EqParam.EQFilter[i].Freq.max;
                freqTextBox[i].MinValue = CurrEqViewData.EqParam.EQFilter[i].Freq.min;
                freqTextBox[i].Value = CurrEqViewData.EqParam.EQFilter[i].Freq.Value;
                gainKnob[i].Maximum = CurrEqViewData.EqParam.EQFilter[i].Gain.max;
                gainKnob[i].Minimum = CurrEqViewData.EqParam.EQFilter[i].Gain.min;
                gainKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Gain.Value;
                gainTextBox[i].MaxValue = CurrEqViewData.EqParam.EQFilter[i].Gain.max;
                gainTextBox[i].MinValue = CurrEqViewData.EqParam.EQFilter[i].Gain.min;
                gainTextBox[i].Value = CurrEqViewData.EqParam.EQFilter[i].Gain.Value;
                bwKnob[i].Maximum = CurrEqViewData.EqParam.EQFilter[i].QValue.max;
                bwKnob[i].Minimum = CurrEqViewData.EqParam.EQFilter[i].QValue.min;
                bwKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].QValue.Value;
                bwTextBox[i].MaxValue = CurrEqViewData.EqParam.EQFilter[i].QValue.max;
                bwTextBox[i].MinValue = CurrEqViewData.EqParam.EQFilter[i].QValue.min;
                bwTextBox[i].Value = CurrEqViewData.EqParam.EQFilter[i].QValue.Value;
                qValueKnob[i].Maximum = CurrEqViewData.EqParam.EQFilter[i].Q_Value.max;
                qValueKnob[i].Minimum = CurrEqViewData.EqParam.EQFilter[i].Q_Value.min;
                qValueKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Q_Value.Value;
                qValueTextBox[i].MaxValue = CurrEqViewData.EqParam.EQFilter[i].Q_Value.max;
                qValueTextBox[i].MinValue = CurrEqViewData.EqParam.EQFilter[i].Q_Value.min;
                qValueTextBox[i].Value = CurrEqViewData.EqParam.EQFilter[i].Q_Value.Value;
                // GetFilterTypeIndex maps the SubType name to a combo position. Setting
                // SelectedIndex may fire Type_SelectionChanged, which writes the same type back.
                typeCombox[i].SelectedIndex = AddDeviceParameter.GetFilterTypeIndex(CurrEqViewData.EqParam.EQFilter[i].SubType.Value.ToString());


                CurrEqViewData.EqParam.EQFilter[i].Freq.PropertyChanged += Freq_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Gain.PropertyChanged += Gain_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].QValue.PropertyChanged += QValue_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].SubType.PropertyChanged += SubType_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Q_Value.PropertyChanged += Q_Value_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged += Bypass_PropertyChanged;

                // Sets which of freq, gain, BW and Q are visible for this band's filter type.
                SubValue_Changed(i, CurrEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
        }

        private void ByPassAll_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The all-bypass box follows the model, and its Checked or Unchecked handler updates
            // the caption.
            chn_allBypass.IsChecked = CurrEqViewData.EqParam.ByPassAll.Value;
        }

        private void Q_Value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This and the handlers below ignore which filter changed and reload the value for
            // every band from the model.
            for (int i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                qValueKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Q_Value.Value;
            }
        }

        private void SubType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                // Both the combo and the control layout are refreshed for every band, since any
                // band's type change lands here.
                typeCombox[i].SelectedIndex = AddDeviceParameter.GetFilterTypeIndex(CurrEqViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                SubValue_Changed(i, CurrEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
        }

        private void QValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                bwKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].QValue.Value;
            }
        }

        private void Gain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                gainKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Gain.Value;
            }
        }

        private void Freq_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                freqKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Freq.Value;
            }
        }

        private void Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                checkBoxes[i].IsChecked = !CurrEqViewData.EqParam.EQFilter[i].ByPass.Value;
            }
        }

        /// <summary>
        /// Decides which controls band i shows for its filter type, using rad_bw to choose between
        /// BW and Q. Example: Equalizer shows freq, gain and BW when rad_bw is checked, or Q when
        /// it is not. Lowpass shows freq plus Q only when rad_bw is unchecked. Types not listed hit
        /// default and keep their previous layout.
        /// </summary>
        private void SubValue_Changed(int i, Topo_S.EqFilterType subtype)
        {
            switch (subtype)
            {
                case Topo_S.EqFilterType.Equalizer:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    bwKnob[i].Visibility = rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    bwTextBox[i].Visibility = rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = Visibility.Visible;
                    BW_Q_Lable[i].Content = rad_bw.IsChecked.Value ? "BW" : "Q";
                    qValueKnob[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility =!rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    break;
                // Butterworth and Bessel high and low passes show frequency and gain only, with no
                // width control in either radio mode.
                case Topo_S.EqFilterType.Hp_baterworth:
                case Topo_S.EqFilterType.Lp_baterworth:
                case Topo_S.EqFilterType.Hp_bessel:
                case Topo_S.EqFilterType.Lp_bessel:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Content = "BW";
                    qValueKnob[i].Visibility = Visibility.Collapsed;
                    qValueTextBox[i].Visibility = Visibility.Collapsed;
                    break;
                // Highpass and both allpass types show only the frequency controls.
                case Topo_S.EqFilterType.Highpass:
                case Topo_S.EqFilterType.Allpass:
                case Topo_S.EqFilterType.Allpass2:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Collapsed;
                    gainTextBox[i].Visibility = Visibility.Collapsed;
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Content = "BW";
                    qValueKnob[i].Visibility = Visibility.Collapsed;
                    qValueTextBox[i].Visibility = Visibility.Collapsed;
                    break;
                // Lowpass and Notch show frequency plus Q, and Q appears only while rad_bw is
                // unchecked; in BW mode only frequency is visible.
                case Topo_S.EqFilterType.Lowpass:
                case Topo_S.EqFilterType.Notch:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Collapsed;
                    gainTextBox[i].Visibility = Visibility.Collapsed;
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    BW_Q_Lable[i].Content = "Q";
                    qValueKnob[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    break;
                // The band-pass types show frequency and gain, and add the Q controls only while
                // rad_bw is unchecked.
                case Topo_S.EqFilterType.Bandpass:
                case Topo_S.EqFilterType.Vari_Bw_Bpf:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    BW_Q_Lable[i].Content = "Q";
                    qValueKnob[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    break;

                default:
                    break;
            }
        }
        #endregion
    }
}
