/*
 * Drives a ten-section parametric EQ editor for one of four output channels of the device
 * identified by IP. Knobs, text boxes, type combo boxes and bypass check boxes sit in parallel
 * lists where position i is filter section i, and each control's Tag carries that index back to
 * its handler. A text box edit moves its knob, the knob writes the current channel's EqViewData,
 * and the model's PropertyChanged notifications refresh the knobs and, for a channel in an output
 * link, copy the settings to every linked channel through Link_EventHandle. Setting
 * OUTPEQViewDatas or picking a channel swaps CurrEqViewData and rebuilds every control through
 * InitPeq_parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// outPEQView.xaml 的交互逻辑
    /// </summary>
    public partial class OutPEQView : BaseView
    {
        /// <summary>
        /// Caption label per section that reads "BW" or "Q"; SubValue_Changed sets its text and
        /// visibility from the filter type and the BW/Q radio choice.
        /// </summary>
        private readonly List<Label> BW_Q_Lable;

        /// <summary>
        /// Per-section bypass check boxes; a checked box corresponds to the filter's ByPass value
        /// being false, in both directions (Section_Checked and InitPeq_parameter).
        /// </summary>
        private readonly List<CustomControls.CheckBoxEx> checkBoxes;
        /// <summary>
        /// 输出通道范围选择
        /// </summary>
        private readonly List<RadioButton> radioButtons;
        /// <summary>
        /// 频率旋钮
        /// </summary>
        private readonly List<CustomControls.Knob> freqKnob;
        /// <summary>
        /// 增益旋钮
        /// </summary>
        private readonly List<CustomControls.Knob> gainKnob;
        /// <summary>
        /// 带宽旋钮
        /// </summary>
        private readonly List<CustomControls.Knob> bwKnob;
        /// <summary>
        /// Q值旋钮
        /// </summary>
        private readonly List<CustomControls.Knob> qValueKnob;
        /// <summary>
        /// 频率输入控件
        /// </summary>
        private readonly List<CustomControls.customTextBox> freqTextBox;
        /// <summary>
        /// 增益输入控件
        /// </summary>
        private readonly List<CustomControls.customTextBox> gainTextBox;
        /// <summary>
        /// 带宽输入控件
        /// </summary>
        private readonly List<CustomControls.customTextBox> bwTextBox;
        /// <summary>
        /// Q值输入控件
        /// </summary>
        private readonly List<CustomControls.customTextBox> qValueTextBox;
        /// <summary>
        /// 滤波器类型选择框
        /// </summary>
        private readonly List<ComboBox> typeCombox;
        /// <summary>
        /// 连接状态
        /// </summary>
        public HelpParamter.LinkParameter _LinkParameter;

        /// <summary>
        /// Index of the selected output channel, 0 until a channel radio button is checked; it
        /// selects the entry in OUTPEQViewDatas, GroupEqBypass, outputLink and OutputChnnGroup[IP],
        /// so it must stay below four to match the radio buttons and GroupEqBypass.
        /// </summary>
        private int Chnindex;
        /// <summary>
        /// 分组参数
        /// </summary>
        private HelpParamter.GroupParameter _GroupParameter;

        /// <summary>
        /// Backing list of per-channel EQ data; the OUTPEQViewDatas setter uses it to choose
        /// CurrEqViewData.
        /// </summary>
        private List<EqViewData> _outPEQViewDatas;
        /// <summary>
        /// 分组EQ是否旁通
        /// </summary>
        public List<bool> GroupEqBypass = new List<bool> { false, false, false, false };

        /// <summary>
        /// 通道更改事件
        /// </summary>
        public event EventHandler ChnIndexChanged;
        /// <summary>
        /// 构造
        /// </summary>
        public OutPEQView()
        {
            
            // InitializeComponent must run first, because every list below is built from the named
            // XAML controls it creates.
            InitializeComponent();
            // Each list is written in section order 1 to 10, so the same index addresses the same
            // section in every list; reordering one list would bind a control to the wrong filter.
            checkBoxes = new List<CustomControls.CheckBoxEx>
            {
                chn_bypass1,chn_bypass2,chn_bypass3,chn_bypass4,chn_bypass5,
                chn_bypass6,chn_bypass7,chn_bypass8,chn_bypass9,chn_bypass10
            };
            // Four channel buttons; their position becomes their Tag and thus the value
            // Chnn_Checked stores in Chnindex.
            radioButtons = new List<RadioButton> { rad_chn1, rad_chn2, rad_chn3, rad_chn4 };

            freqKnob = new List<CustomControls.Knob>
            {
                Knob_Freq1,Knob_Freq2,Knob_Freq3,Knob_Freq4,Knob_Freq5,
                Knob_Freq6,Knob_Freq7,Knob_Freq8,Knob_Freq9,Knob_Freq10
            };

            gainKnob = new List<CustomControls.Knob>
            {
                Knob_Gain1,Knob_Gain2,Knob_Gain3,Knob_Gain4,Knob_Gain5,
                Knob_Gain6,Knob_Gain7,Knob_Gain8,Knob_Gain9,Knob_Gain10
            };

            bwKnob = new List<CustomControls.Knob>
            {
                Knob_BW1,Knob_BW2,Knob_BW3,Knob_BW4,Knob_BW5,Knob_BW6,
                Knob_BW7,Knob_BW8,Knob_BW9,Knob_BW10
            };

            qValueKnob = new List<CustomControls.Knob>
            {
                Knob_Q1,Knob_Q2,Knob_Q3,Knob_Q4,Knob_Q5,Knob_Q6,
                Knob_Q7,Knob_Q8,Knob_Q9,Knob_Q10
            };

            freqTextBox = new List<CustomControls.customTextBox>
            {
                txt_freq1,txt_freq2,txt_freq3,txt_freq4,txt_freq5,
                txt_freq6,txt_freq7,txt_freq8,txt_freq9,txt_freq10
            };

            gainTextBox = new List<CustomControls.customTextBox>
            {
                txt_gain1,txt_gain2,txt_gain3,txt_gain4,txt_gain5,
                txt_gain6,txt_gain7,txt_gain8,txt_gain9,txt_gain10
            };

            bwTextBox = new List<CustomControls.customTextBox>
            {
                txt_bw1,txt_bw2,txt_bw3,txt_bw4,txt_bw5,txt_bw6,
                txt_bw7,txt_bw8,txt_bw9,txt_bw10
            };

            qValueTextBox = new List<CustomControls.customTextBox>
            {
                txt_q1,txt_q2,txt_q3,txt_q4,txt_q5,txt_q6,
                txt_q7,txt_q8,txt_q9,txt_q10
            };

            typeCombox = new List<ComboBox>
            {
                combox_type1,combox_type2,combox_type3,combox_type4,combox_type5,
                combox_type6,combox_type7,combox_type8,combox_type9,combox_type10
            };

            BW_Q_Lable = new List<Label>
            {
                lbl_bw_q1,lbl_bw_q2,lbl_bw_q3,lbl_bw_q4,lbl_bw_q5,
                lbl_bw_q6,lbl_bw_q7,lbl_bw_q8,lbl_bw_q9,lbl_bw_q10
            };

            // Wire the view-level buttons before the per-section loop; neither step depends on the
            // other.
            InitEventHandle();
            //初始化旋钮和输入框的Tag标签、事件处理函数等
            for (var i = 0; i < 10; i++)
            {
                // Handlers recover the section by int.Parse(Tag.ToString()), so the Tag must stay
                // the plain index; the knob, its text box and its combo box for a section all
                // share the same value.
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
                // Every combo box shares the same typeName list, so SelectedIndex is an index into
                // typeVal as well; Type_SelectionChanged and GetFilterTypeIndex depend on the two
                // lists being aligned.
                typeCombox[i].ItemsSource = HelpParamter.AddDeviceParameter.typeName;
                typeCombox[i].Tag = i;
                typeCombox[i].FocusVisualStyle = null;
                // Knobs are the only controls that write the model; text boxes merely move their
                // knob in PEQView_ValueChanged, so each edit reaches the model along one path.
                freqKnob[i].ValueChanged +=Freq_ValueChanged;
                gainKnob[i].ValueChanged += Gain_ValueChanged;
                bwKnob[i].ValueChanged += BW_ValueChanged;
                qValueKnob[i].ValueChanged += Q_Value_ValueChanged;
                freqTextBox[i].ValueChanged += PEQView_ValueChanged;
                gainTextBox[i].ValueChanged += PEQView_ValueChanged;
                bwTextBox[i].ValueChanged += PEQView_ValueChanged;
                qValueTextBox[i].ValueChanged += PEQView_ValueChanged;
                // A type change writes SubType, and SubType_PropertyChanged then updates which
                // controls are visible.
                typeCombox[i].SelectionChanged += Type_SelectionChanged;
            }
            //初始化通道、bypass标签、以及事件
            for (var i = 0; i < radioButtons.Count; i++)
            {
                radioButtons[i].Tag = i;
                // Only Checked is handled: a radio group raises Checked on the newly chosen
                // button, which is enough to switch channel.
                radioButtons[i].Checked += Chnn_Checked;
            }
            for(var i = 0; i < checkBoxes.Count; i++)
            {
                checkBoxes[i].Tag = i;
                // Checked and Unchecked both go to the same handler, which reads IsChecked to
                // decide the label and the ByPass value.
                checkBoxes[i].Checked += Section_Checked;
                checkBoxes[i].Unchecked += Section_Checked;
            }
            //初始化数据
            CurrEqViewData = new EqViewData();
            // MaxSection is set to 10 before InitParam to match the ten control rows;
            // InitPeq_parameter indexes the control lists up to EQFilter.Count, so the filter
            // count must not exceed ten.
            CurrEqViewData.EqParam.MaxSection = 10;
            CurrEqViewData.EqParam.InitParam();

            // Placeholder data for channel 0 keeps the controls populated until OUTPEQViewDatas
            // supplies the real channel list.
            CurrEqViewData.ChanNumber = 0;
         
            HelpParamter.AddDeviceParameter.InitFilter(CurrEqViewData.EqParam.EQFilter);
            // Fills the controls from the default filters and attaches the model PropertyChanged
            // handlers for this placeholder data.
            InitPeq_parameter();
        }


        /// <summary>
        /// 输入框数据更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PEQView_ValueChanged(object sender, EventArgs e)
        {
            // The sender is one of the forty edit boxes; its Tag gives the section and the list it
            // belongs to gives the parameter.
            var box = (CustomControls.customTextBox)sender;
            var index = int.Parse(box.Tag.ToString());

            // List.Contains does a linear search of ten items, which decides which knob to move; a
            // box not in any list is ignored.
            if (freqTextBox.Contains(box))
            {
                // Setting the knob raises Freq_ValueChanged, which stores the value in the model
                // and writes it back to this box.
                freqKnob[index].Value = box.Value;
            }
            else if (gainTextBox.Contains(box))
            {
                gainKnob[index].Value = box.Value;
            }
            else if (bwTextBox.Contains(box))
            {
                bwKnob[index].Value = box.Value;
            }
            else if (qValueTextBox.Contains(box))
            {
                qValueKnob[index].Value = box.Value;
            }
        }
        #region 事件处理函数
        /// <summary>
        /// 初始化事件处理函数
        /// </summary>
        private void InitEventHandle()
        {
            // Both view radios share one handler, which reads rad_phase, so checking either one
            // yields the right state.
            rad_magn.Checked += Rad_magn_phase_Checked;
            rad_phase.Checked += Rad_magn_phase_Checked;
            // Preview mouse-down events are used for these buttons, so they act on press rather
            // than on a completed click.
            btn_all_view.PreviewMouseLeftButtonDown += Btn_all_view_PreviewMouseLeftButtonDown;
            chn_allBypass.Checked += Chn_allBypass_Checked;
            chn_allBypass.Unchecked += Chn_allBypass_Checked;
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            group_bypass.Checked += Group_bypass_Checked;
            group_bypass.Unchecked += Group_bypass_Checked;
            // BW and Q share one handler, which redraws the visibility of every section for the
            // newly chosen mode.
            rad_bw.Checked += Rad_BW_Q_Checked;
            rad_Q.Checked += Rad_BW_Q_Checked;
        }

        private void Rad_BW_Q_Checked(object sender, RoutedEventArgs e)
        {
            // Each section's type is reapplied, since SubValue_Changed reads rad_bw to decide
            // whether the BW or the Q controls show.
            for (var i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                SubValue_Changed(i, CurrEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
        }

        /// <summary>
        /// 设置视图:幅频图/相频图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_magn_phase_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; .Value requires the radio to be in a definite state.
            dsp_Diagram.IsShowPhase = rad_phase.IsChecked.Value;
        }

        /// <summary>
        /// 查看所有通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_all_view_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens a modal magnitude/phase window for the PEQ of this device; ShowDialog blocks
            // until it is closed.
            var view = new Dialog.MagnPhaseView(HelpParamter.ParamteEnum.MagnPhase.PEQ, IP);
            view.ShowDialog();
        }

        /// <summary>
        /// 界面语言切换
        /// </summary>
        public void ChangeLanuage()
        {
            // Every text is looked up by LangCode in a language table, so each table needs an
            // entry for every supported code.
            rad_magn.Content = Configuration.LanguageConfig.magnitude[Configuration.LanguageConfig.LangCode];
            rad_phase.Content = Configuration.LanguageConfig.phase[Configuration.LanguageConfig.LangCode];
            btn_all_view.Content = Configuration.LanguageConfig.view[Configuration.LanguageConfig.LangCode];
            group_bypass.Content = Configuration.LanguageConfig.EQGroup[Configuration.LanguageConfig.LangCode];
            // The all-bypass caption depends on its check state, so it is recomputed here and
            // again whenever the box toggles.
            if (chn_allBypass.IsChecked.Value == true)
                chn_allBypass.Content = Configuration.LanguageConfig.AllBypass[Configuration.LanguageConfig.LangCode];
            else
                chn_allBypass.Content = Configuration.LanguageConfig.unAllBypass[Configuration.LanguageConfig.LangCode];
            btn_reset.Content = Configuration.LanguageConfig.Reset[Configuration.LanguageConfig.LangCode];
            lbl_freq.Content = Configuration.LanguageConfig.FreqUnit[Configuration.LanguageConfig.LangCode];
            lbl_gain.Content = Configuration.LanguageConfig.GainUnit[Configuration.LanguageConfig.LangCode];
            rad_bw.Content = Configuration.LanguageConfig.BWUnit1[Configuration.LanguageConfig.LangCode];
            rad_Q.Content = Configuration.LanguageConfig.BWUnit2[Configuration.LanguageConfig.LangCode];
            for (var i = 0; i < 10; i++)
            {
                // Section captions also follow the check state, matching what Section_Checked sets
                // on each toggle.
                if (checkBoxes[i].IsChecked.Value == true)
                    checkBoxes[i].Content = Configuration.LanguageConfig.Bypass[Configuration.LanguageConfig.LangCode];
                else
                    checkBoxes[i].Content = Configuration.LanguageConfig.Unbypass[Configuration.LanguageConfig.LangCode];
            }
        }

        /// <summary>
        /// EQ分组旁通事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Group_bypass_Checked(object sender, RoutedEventArgs e)
        {
            // The group choice is remembered per channel so that switching channel restores it
            // through InitPeq_parameter and Chnn_Checked.
            GroupEqBypass[Chnindex] = group_bypass.IsChecked.Value;
            dsp_Diagram.IsDrawGroup = GroupEqBypass[Chnindex];
        }

        /// <summary>
        /// 滤波器参数复位事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing changes unless the user confirms the reset prompt.
            if (!Dialog.MsgBoxHelper.ShowDialog(Configuration.LanguageConfig.tip[Configuration.LanguageConfig.LangCode], Configuration.LanguageConfig.isResetParamter[Configuration.LanguageConfig.LangCode], true))
            {
                return;
            }
            // FlattenAll stays true for the whole reset and is cleared once the filters and
            // ByPassAll have been rewritten.
            CurrEqViewData.EqParam.FlattenAll.Value = true;
            // Device sending is paused while the filters are rewritten one by one and resumed at
            // the end; this only happens when the IP is in MainViewModelList.
            if (HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                HelpParamter.AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
            // Restores the default filter values in place on the current channel's filter list,
            // which fires the model PropertyChanged handlers and any linked-channel copying.
            HelpParamter.AddDeviceParameter.InitFilter(CurrEqViewData.EqParam.EQFilter);
            // After the reset the channel is left with ByPassAll set to true.
            CurrEqViewData.EqParam.ByPassAll.Value = true;
            CurrEqViewData.EqParam.FlattenAll.Value = false;
            // When more than one channel is linked and the current one is among them, FlattenAll
            // is cleared on every linked channel, because the link copy may have set it on them.
            if (LinkParameter != null && HelpParamter.AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
            {
                if (LinkParameter.outputLink[Chnindex] == true)
                {
                    for (var i = 0; i < LinkParameter.outputLink.Count; i++)
                    {
                        if (LinkParameter.outputLink[i] == true)
                        {
                            // Indexing OUTPEQViewDatas by link position assumes outputLink and the
                            // channel list line up one to one.
                            OUTPEQViewDatas[i].EqParam.FlattenAll.Value = false;
                        }
                    }
                }

            }
            // Resumes device sending, mirroring the pause above.
            if (HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                HelpParamter.AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
            
        }

        /// <summary>
        /// 是否全部旁通
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chn_allBypass_Checked(object sender, RoutedEventArgs e)
        {
            // The caption is updated first, then the model; writing ByPassAll raises
            // ByPassAll_PropertyChanged, which writes the same value back to this box.
            if (chn_allBypass.IsChecked.Value == true)
                chn_allBypass.Content = Configuration.LanguageConfig.AllBypass[Configuration.LanguageConfig.LangCode];
            else
                chn_allBypass.Content = Configuration.LanguageConfig.unAllBypass[Configuration.LanguageConfig.LangCode];
            // For example, unchecking sets ByPassAll to false on the current channel only; linked
            // channels receive it through the link event below.
            CurrEqViewData.EqParam.ByPassAll.Value = chn_allBypass.IsChecked.Value;
           
                // Propagates only when more than one output is linked and the current channel is
                // one of them; a lone linked channel has nothing to copy to.
                if (LinkParameter != null)
                {
                    if (HelpParamter.AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                    {
                        if (LinkParameter.outputLink[Chnindex] == true)
                        {

                            // Passing CurrEqViewData as sender is what Link_EventHandle expects;
                            // it copies these settings into every linked channel.
                            LinkParameter.LinkEventHandle?.Invoke(CurrEqViewData, null);
                        }

                    }
                }
        }
        /// <summary>
        /// 滤波器类型发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Tag gives the section and SelectedIndex is mapped through typeVal, which sits
            // alongside typeName.
            var box = (ComboBox)sender;
            var index = int.Parse(box.Tag.ToString());
            // Writing SubType triggers SubType_PropertyChanged, which resyncs every combo box, the
            // visible controls and any linked channels.
            CurrEqViewData.EqParam.EQFilter[index].SubType.Value = HelpParamter.AddDeviceParameter.typeVal[box.SelectedIndex];

        }

        /// <summary>
        /// 频率值发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Freq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Sender is one of the ten frequency knobs and its Tag is the section.
            var knob = (CustomControls.Knob)sender;
            var index = int.Parse(knob.Tag.ToString());
            // Convert.ToUInt32 rounds to the nearest integer with halves going to even (1000.5
            // gives 1000, 1001.5 gives 1002) and throws OverflowException on a negative value.
            CurrEqViewData.EqParam.EQFilter[index].Freq.Value = Convert.ToUInt32(knob.Value);
            // The text box shows the stored integer rather than the raw knob position, so both
            // controls display the rounded value.
            freqTextBox[index].Value = CurrEqViewData.EqParam.EQFilter[index].Freq.Value;
        }

        /// <summary>
        /// 增益值发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var knob = (CustomControls.Knob)sender;
            var index = int.Parse(knob.Tag.ToString());
            // Gain uses a signed conversion, so cuts below zero are kept; the rounding is the same
            // as for frequency.
            CurrEqViewData.EqParam.EQFilter[index].Gain.Value = Convert.ToInt32(knob.Value);
            gainTextBox[index].Value = CurrEqViewData.EqParam.EQFilter[index].Gain.Value;
        }

        /// <summary>
        /// 带宽旋钮发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BW_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var knob = (CustomControls.Knob)sender;
            var index = int.Parse(knob.Tag.ToString());
            // The BW knob writes QValue, while the separate Q knob writes Q_Value; the two are
            // stored independently.
            CurrEqViewData.EqParam.EQFilter[index].QValue.Value = Convert.ToInt32(knob.Value);
            bwTextBox[index].Value = CurrEqViewData.EqParam.EQFilter[index].QValue.Value;
        }

        /// <summary>
        /// Q值发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Q_Value_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var knob = (CustomControls.Knob)sender;
            var index = int.Parse(knob.Tag.ToString());
            // Q_Value is the Q held on the x10000 scale from the text box setup, rounded to an
            // integer.
            CurrEqViewData.EqParam.EQFilter[index].Q_Value.Value = Convert.ToInt32(knob.Value);
            qValueTextBox[index].Value = CurrEqViewData.EqParam.EQFilter[index].Q_Value.Value;
        }

        /// <summary>
        /// 滤波器旁通
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Section_Checked(object sender, RoutedEventArgs e)
        {
            // The caption follows the check state whether or not channel data has been loaded.
            var chkbox = (CustomControls.CheckBoxEx)sender;
            if (chkbox.IsChecked.Value)
                chkbox.Content = Configuration.LanguageConfig.Bypass[Configuration.LanguageConfig.LangCode];
            else
                chkbox.Content = Configuration.LanguageConfig.Unbypass[Configuration.LanguageConfig.LangCode];
            var index = int.Parse(chkbox.Tag.ToString());
            // The model is written only after a channel list has been assigned; before that the
            // box simply toggles its caption.
            if (OUTPEQViewDatas != null && OUTPEQViewDatas.Count > 0)
                CurrEqViewData.EqParam.EQFilter[index].ByPass.Value = !chkbox.IsChecked.Value;
        }

       /// <summary>
       /// 改变当前通道
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void Chnn_Checked(object sender, RoutedEventArgs e)
        {
            if (OUTPEQViewDatas != null && OUTPEQViewDatas.Count > 0)
            {
                // The Tag of the checked radio button becomes the channel index; ChnIndexChanged
                // carries that boxed int as its sender.
                Chnindex = int.Parse(((RadioButton)sender).Tag.ToString());
                ChnIndexChanged?.Invoke(Chnindex, null);
                // Switching the current data must come before InitPeq_parameter, which reads
                // CurrEqViewData to fill every control.
                CurrEqViewData = OUTPEQViewDatas[Chnindex];
                //相应的输出通道滤波器参数进行更新
                InitPeq_parameter();

                if (GroupParameter != null)
                {
                    // Without a group entry for this IP the group checkbox and diagram state are
                    // left unchanged.
                    if (!GroupParameter.OutputChnnGroup.ContainsKey(IP))
                    {
                        return;
                    }
                    // OutputChnnGroup[IP] is indexed by channel, so it needs at least four
                    // entries.
                    var IsGroupOutPut = GroupParameter.OutputChnnGroup[IP][Chnindex];
                    group_bypass.Visibility = IsGroupOutPut == true ? Visibility.Visible : Visibility.Collapsed;
                    dsp_Diagram.IsDrawGroup = GroupEqBypass[Chnindex];
                }
                else
                {
                    group_bypass.Visibility = Visibility.Collapsed;
                    dsp_Diagram.IsDrawGroup = false;
                    // With no group set, the per-channel group flags are cleared for all four
                    // channels.
                    GroupEqBypass = new List<bool> { false, false, false, false };
                }
            }
        }
        #endregion



        #region 属性
        /// <summary>
        /// 初始化分组后的参数
        /// </summary>
        private void InitGroupParameter()
        {
            // Without group data or a group entry for this IP, the view keeps its current group
            // state.
            if (GroupParameter == null)
            {
                return;
            }
            if (!GroupParameter.OutputChnnGroup.ContainsKey(IP))
            {
                return;
            }
            var IsGroupOutPut = GroupParameter.OutputChnnGroup[IP][Chnindex];
            group_bypass.Visibility = IsGroupOutPut == true ? Visibility.Visible : Visibility.Collapsed; 
            // The diagram receives the group's own filter list so it can draw the group curve next
            // to the channel curve.
            dsp_Diagram.GroupFilterList = GroupParameter.EqViewData.EqParam.EQFilter;
            // Detaching before attaching keeps exactly one subscription even when GroupParameter
            // is set more than once.
            GroupParameter.EqViewData.EqParam.ByPassAll.PropertyChanged -= this.GroupParameterByPassAll_PropertyChanged;
            GroupParameter.EqViewData.EqParam.ByPassAll.PropertyChanged += this.GroupParameterByPassAll_PropertyChanged;
        }
        /// <summary>
        /// 分组后，滤波器总旁通属性发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupParameterByPassAll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors the group's ByPassAll into the diagram; the sender is the NotifyValue<bool>
            // that raised the change.
            dsp_Diagram.GroupByPassAll.Value = ((Tiger.bas.NetData.NotifyValue<bool>)sender).Value;
        }

        /// <summary>
        /// 得到或设置连接状态
        /// </summary>
        public HelpParamter.LinkParameter LinkParameter
        {
            get => _LinkParameter; set
            {
                // Detaching before attaching means assigning the same LinkParameter twice does not
                // run Link_EventHandle twice per change.
                _LinkParameter = value;
                if (_LinkParameter != null)
                {
                    _LinkParameter.LinkEventHandle -= this.Link_EventHandle;
                    _LinkParameter.LinkEventHandle += this.Link_EventHandle;
                }

            }
        }
        /// <summary>
        /// 得到或设置分组参数
        /// </summary>
        public HelpParamter.GroupParameter GroupParameter
        {
            get => _GroupParameter;
            set
            {
                // A non-null group refreshes its visibility and diagram wiring; null hides the
                // group checkbox and clears every channel's group flag.
                _GroupParameter = value;
                if (_GroupParameter != null)
                {
                    InitGroupParameter();
                }
                else
                {
                    group_bypass.Visibility = Visibility.Collapsed;
                    dsp_Diagram.IsDrawGroup = false;
                    GroupEqBypass = new List<bool> { false, false, false, false };
                }
            }
        }

        /// <summary>
        /// 得到或设置OUTPUTEQView其中的一个partialview数据
        /// </summary>
        public EqViewData CurrEqViewData { get; set; }

        /// <summary>
        /// Per-channel EQ data, one per output channel, indexed by Chnindex.
        /// </summary>
        public List<EqViewData> OUTPEQViewDatas
        {
            get => _outPEQViewDatas; set
            {
                _outPEQViewDatas = value;
                // A null or empty list is stored but leaves CurrEqViewData and the controls as
                // they were.
                if (_outPEQViewDatas != null && _outPEQViewDatas.Count > 0)
                {
                    // Keeps the channel already selected, which is 0 on first assignment.
                    CurrEqViewData = _outPEQViewDatas[Chnindex];
                    InitPeq_parameter();
                }
            }
        }



        /// <summary>
        /// 初始化EQ视图
        /// </summary>
        private void InitPeq_parameter()
        {
            // IsInitParamter stays true while the controls are refilled, so Link_EventHandle
            // ignores the knob-driven model writes this causes.
            IsInitParamter = true;
            // Restores this channel's remembered group choice.
            group_bypass.IsChecked = GroupEqBypass[Chnindex];
            dsp_Diagram.PeqParam = CurrEqViewData.EqParam;
            chn_allBypass.IsChecked = CurrEqViewData.EqParam.ByPassAll.Value;
            // Detaching before attaching keeps a single ByPassAll handler for this data however
            // many times the method runs.
            CurrEqViewData.EqParam.ByPassAll.PropertyChanged -= this.ByPassAll_PropertyChanged;
            CurrEqViewData.EqParam.ByPassAll.PropertyChanged += this.ByPassAll_PropertyChanged;
            for (var i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                // The handlers are detached before the controls are written, since setting a knob
                // value writes the model back through its ValueChanged handler.
                CurrEqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged -= this.Bypass_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Freq.PropertyChanged -= this.Freq_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Gain.PropertyChanged -= this.Gain_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].QValue.PropertyChanged -= this.QValue_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].SubType.PropertyChanged -= this.SubType_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Q_Value.PropertyChanged -= this.Q_Value_PropertyChanged;
                
                checkBoxes[i].IsChecked = !CurrEqViewData.EqParam.EQFilter[i].ByPass.Value;
                // Each range is set before its value so the value is applied against this filter's
                // own min and max.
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
                // Turns the stored type into a combo position by its name; this raises
                // Type_SelectionChanged, which writes the same type back.
                typeCombox[i].SelectedIndex = HelpParamter.AddDeviceParameter.GetFilterTypeIndex(CurrEqViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                // Reattaching after the controls are set means later model changes refresh the
                // knobs and reach the linked channels.
                CurrEqViewData.EqParam.EQFilter[i].Freq.PropertyChanged += this.Freq_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Gain.PropertyChanged += this.Gain_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].QValue.PropertyChanged += this.QValue_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].SubType.PropertyChanged += this.SubType_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].Q_Value.PropertyChanged += this.Q_Value_PropertyChanged;
                CurrEqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged += this.Bypass_PropertyChanged;
                // Shows or hides this section's controls for its filter type and the current BW/Q
                // choice.
                SubValue_Changed(i, CurrEqViewData.EqParam.EQFilter[i].SubType.Value);
            }

            IsInitParamter = false;
        }

        /// <summary>
        /// 滤波器总旁通属性发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ByPassAll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps the all-bypass box in step with changes made anywhere else, such as a reset or
            // a link copy.
            chn_allBypass.IsChecked = CurrEqViewData.EqParam.ByPassAll.Value;
        }

        /// <summary>
        /// Q值属性发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Q_Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender cannot be mapped to a section, so every section's knob is refreshed;
            // setting a knob to its current value is expected to change nothing.
            for (var i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                qValueKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Q_Value.Value;
            }
            // The same link test as in Chn_allBypass_Checked: more than one linked output and the
            // current channel among them.
            if (LinkParameter != null)
            {
                if (HelpParamter.AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                {
                    if (LinkParameter.outputLink[Chnindex] == true)
                    {

                        LinkParameter.LinkEventHandle?.Invoke(CurrEqViewData, null);
                    }

                }
            }
        }
        /// <summary>
        /// 滤波器类型属性发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Resyncs every combo box and the visible controls, since a type change can come from
            // the user, a reset or a link copy.
            for (var i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                typeCombox[i].SelectedIndex = HelpParamter.AddDeviceParameter.GetFilterTypeIndex(CurrEqViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                SubValue_Changed(i, CurrEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
            if (LinkParameter != null)
            {
                if (HelpParamter.AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                {
                    if (LinkParameter.outputLink[Chnindex] == true)
                    {

                        LinkParameter.LinkEventHandle?.Invoke(CurrEqViewData, null);
                    }

                }
            }


        }


        /// <summary>
        /// 带宽属性发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refreshes the BW knobs; their ValueChanged handler also updates the matching text
            // boxes.
            for (var i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                bwKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].QValue.Value;
            }
            if (LinkParameter != null)
            {
                if (HelpParamter.AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                {
                    if (LinkParameter.outputLink[Chnindex] == true)
                    {

                        LinkParameter.LinkEventHandle?.Invoke(CurrEqViewData, null);
                    }

                }
            }
        }


        /// <summary>
        /// 增益属性发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Gain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refreshes the gain knobs; their ValueChanged handler writes the rounded value back
            // and updates the text boxes.
            for (var i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                gainKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Gain.Value;
            }
            if (LinkParameter != null)
            {
                if (HelpParamter.AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                {
                    if (LinkParameter.outputLink[Chnindex] == true)
                    {

                        LinkParameter.LinkEventHandle?.Invoke(CurrEqViewData, null);
                    }

                }
            }
        }

        /// <summary>
        /// 频率属性发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Freq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refreshes the frequency knobs for all ten sections.
            for (var i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                freqKnob[i].Value = CurrEqViewData.EqParam.EQFilter[i].Freq.Value;
            }
            if (LinkParameter != null)
            {
                if (HelpParamter.AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                {
                    if (LinkParameter.outputLink[Chnindex] == true)
                    {

                        LinkParameter.LinkEventHandle?.Invoke(CurrEqViewData, null);
                    }

                }
            }
        }

        /// <summary>
        /// 滤波器bypass属性发生更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A checked box means the filter is not bypassed.
            for (var i = 0; i < CurrEqViewData.EqParam.EQFilter.Count; i++)
            {
                checkBoxes[i].IsChecked = !CurrEqViewData.EqParam.EQFilter[i].ByPass.Value;
            }
            if (LinkParameter != null)
            {
                if (HelpParamter.AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                {
                    if (LinkParameter.outputLink[Chnindex] == true)//判断链路上是否有被链接的设备,有的话则全链路连接
                    {

                        LinkParameter.LinkEventHandle?.Invoke(CurrEqViewData, null);
                    }

                }
            }
        }

        /// <summary>
        /// 滤波器的参数随着滤波器类型的变化
        /// </summary>
        /// <param name="i"></param>
        /// <param name="subtype"></param>
        private void SubValue_Changed(int i, Tiger.bas.Core.Topo_S.EqFilterType subtype)
        {
            // Any filter type not listed below leaves the section's visibility as it was.
            switch (subtype)
            {
                case Tiger.bas.Core.Topo_S.EqFilterType.PEQ:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    // In PEQ mode the BW pair shows when rad_bw is checked and the Q pair shows
                    // otherwise, so exactly one pair is visible.
                    bwKnob[i].Visibility = rad_bw.IsChecked.Value == true ? Visibility.Visible : Visibility.Collapsed;
                    bwTextBox[i].Visibility = rad_bw.IsChecked.Value == true ? Visibility.Visible : Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = Visibility.Visible;
                    // The caption follows the same choice as the visible pair.
                    BW_Q_Lable[i].Content = rad_bw.IsChecked.Value == true ? "BW" : "Q";
                    qValueKnob[i].Visibility = rad_bw.IsChecked.Value == false ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = rad_bw.IsChecked.Value == false ? Visibility.Visible : Visibility.Collapsed;
                    break;

                case Tiger.bas.Core.Topo_S.EqFilterType.HPF:
                case Tiger.bas.Core.Topo_S.EqFilterType.HS:
                case Tiger.bas.Core.Topo_S.EqFilterType.LPF:
                case Tiger.bas.Core.Topo_S.EqFilterType.LS:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    // These four types show only frequency and gain.
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = Visibility.Collapsed;
                    // The caption text is reset even though the label is hidden.
                    BW_Q_Lable[i].Content = "BW";
                    qValueKnob[i].Visibility = Visibility.Collapsed;
                    qValueTextBox[i].Visibility = Visibility.Collapsed;

                    break;

                case Tiger.bas.Core.Topo_S.EqFilterType.AP1:
                case Tiger.bas.Core.Topo_S.EqFilterType.APH:
                case Tiger.bas.Core.Topo_S.EqFilterType.APL:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    // All-pass types show frequency alone.
                    gainKnob[i].Visibility = Visibility.Collapsed;
                    gainTextBox[i].Visibility = Visibility.Collapsed;
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Content = "BW";
                    qValueKnob[i].Visibility = Visibility.Collapsed;
                    qValueTextBox[i].Visibility = Visibility.Collapsed;

                    break;
            
                case Tiger.bas.Core.Topo_S.EqFilterType.LPD:
                case Tiger.bas.Core.Topo_S.EqFilterType.HPD:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;
                    // LPD and HPD never show BW; the Q pair and caption appear only when Q mode is
                    // chosen, so in BW mode they show frequency and gain only.
                    BW_Q_Lable[i].Visibility = rad_bw.IsChecked.Value == false ? Visibility.Visible : Visibility.Collapsed;
                    BW_Q_Lable[i].Content = "Q";
                    qValueKnob[i].Visibility = rad_bw.IsChecked.Value == false ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = rad_bw.IsChecked.Value == false ? Visibility.Visible : Visibility.Collapsed;
                    break;
            
                case Tiger.bas.Core.Topo_S.EqFilterType.BS:
                case Tiger.bas.Core.Topo_S.EqFilterType.BP:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    // BS and BP hide gain and BW; in BW mode only frequency is visible, and in Q
                    // mode the Q pair is shown as well.
                    gainKnob[i].Visibility = Visibility.Collapsed;
                    gainTextBox[i].Visibility = Visibility.Collapsed;
                    bwKnob[i].Visibility =  Visibility.Collapsed;
                    bwTextBox[i].Visibility =  Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = rad_bw.IsChecked.Value == false ? Visibility.Visible : Visibility.Collapsed;
                    BW_Q_Lable[i].Content = "Q";
                    qValueKnob[i].Visibility = rad_bw.IsChecked.Value == false ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = rad_bw.IsChecked.Value == false ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }
        #endregion



        /// <summary>
        /// 链路状态切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Link_EventHandle(object sender, EventArgs e)
        {
            try
            {
                // Skipped while the controls are being rebuilt, so filling a channel is not copied
                // to the linked channels.
                if (LinkParameter != null && !IsInitParamter)
                {
                    // Only events raised with an EqViewData sender are copied.
                    if (sender is EqViewData)
                    {
                        // Device sending is paused during the copy and resumed afterwards, so the
                        // linked channels are written as one batch.
                        if (HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                            HelpParamter.AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                        var eqdata = (EqViewData)sender;
                        // For example, with outputLink {true, false, true, false}, channels 0 and
                        // 2, including the source channel, receive the source settings through
                        // Paste.
                        for (var i = 0; i < LinkParameter.outputLink.Count; i++)
                        {
                            if (LinkParameter.outputLink[i] == true)
                            {
                                OUTPEQViewDatas[i].Paste(eqdata);
                                // ByPassAll is assigned separately after Paste.
                                OUTPEQViewDatas[i].EqParam.ByPassAll.Value = eqdata.EqParam.ByPassAll.Value;
                            }
                        }
                        if (HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                            HelpParamter.AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                       

                    }
                }
            }
            catch
            {
                // On failure, sending resumes only when the device is registered and online, and
                // the init flag is cleared.
                if (HelpParamter.AddDeviceParameter.MainViewModelList.ContainsKey(IP) && HelpParamter.AddDeviceParameter.MainViewModelList[IP].IsOnline)
                    HelpParamter.AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                IsInitParamter = false;
            }
        }
    }
}
