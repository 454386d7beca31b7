/*
 * Code-behind for a panel that edits one input channel's parametric EQ and delay. The panel has
 * eight filter sections, each with frequency, gain, bandwidth and Q knobs paired with numeric text
 * boxes and a filter-type combo box, plus four channel radio buttons. User input goes from a text
 * box to its knob, then from the knob into the current channel's filter fields, and the knob
 * handler writes the text box back. Data-side changes come back through PropertyChanged handlers
 * that refresh the knobs and, when the channel belongs to a link of more than one input, raise the
 * link event that copies the data into every linked channel. InitPeq_parameter and
 * InitDelay_parameter rebind the controls, so callers must set CurrInEqViewData or
 * CurrInDelayViewData first. An optional group setting adds a shared delay, which caps the
 * per-channel delay knob, and a shared filter curve drawn on the diagram.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using WpfApp.CustomControls;
using WpfApp.HelpParamter;
using WpfApp.View.SimpleView;
using static Tiger.bas.Core.Topo_S;
using System.ComponentModel;
using System.Threading;
using Tiger.bas.Core;
using WpfApp.Configuration;
using Tiger.bas.DspParams;
using WpfApp.Dialog;
using System.Windows.Controls.Primitives;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// PEQView.xaml 的交互逻辑
    /// </summary>
    public partial class PEQView : BaseView
    {
        /// <summary>
        /// 带宽和q值的标签列表
        /// </summary>
        List<Label> BW_Q_Lable = null;
        /// <summary>
        /// 段的check列表
        /// </summary>
        List<CheckBoxEx> checkBoxes = null;
        /// <summary>
        /// 通道的radiobutton
        /// </summary>
        List<RadioButton> radioButtons = null;
        /// <summary>
        /// 频率的knob
        /// </summary>
        List<Knob> freqKnob = null;
        /// <summary>
        /// 增益的knob
        /// </summary>
        List<Knob> gainKnob = null;
        /// <summary>
        /// 带宽的knob
        /// </summary>
        List<Knob> bwKnob = null;
        /// <summary>
        /// q值的knob
        /// </summary>
        List<Knob> qValueKnob = null;
        /// <summary>
        /// 频率的编辑框
        /// </summary>
        List<customTextBox> freqTextBox = null;
        /// <summary>
        /// 增益的编辑框
        /// </summary>
        List<customTextBox> gainTextBox = null;
        /// <summary>
        /// 带宽的编辑框
        /// </summary>
        List<customTextBox> bwTextBox = null;
        /// <summary>
        /// q值的编辑框
        /// </summary>
        List<customTextBox> qValueTextBox = null;
        /// <summary>
        /// 滤波器类型的combox框
        /// </summary>
        List<ComboBox> typeCombox = null;
        /// <summary>
        /// 当前的Buton按钮
        /// </summary>
        Button CurrBtn = null;
        /// <summary>
        /// Drives auto-repeat for the delay +/- buttons: it is started on mouse down, stopped on
        /// mouse up, and each 400 ms tick steps the delay knob by applying the button held in
        /// CurrBtn.
        /// </summary>
        System.Windows.Forms.Timer timerHelp = null;

        /// <summary>
        /// Builds the control lists, tags every control with its section or channel index, wires
        /// the handlers, and binds the panel to a default EQ data object so the controls show valid
        /// values before any device data is assigned.
        /// </summary>
        public PEQView()
        {

            InitializeComponent();
            // Disabled at construction; only Btn_delay_PreviewMouseDown enables it.
            timerHelp = new System.Windows.Forms.Timer();
            timerHelp.Interval = 400;
            timerHelp.Enabled = false;
            timerHelp.Tick += new EventHandler(TimerHelp_Tick);
            // The lists are positional: position i in every list is filter section i, and the
            // handlers use a control's Tag to index the matching knob, text box or filter in the
            // other lists.
            checkBoxes = new List<CheckBoxEx>() { chn_bypass1, chn_bypass2, chn_bypass3, chn_bypass4, chn_bypass5, chn_bypass6, chn_bypass7, chn_bypass8 };
            radioButtons = new List<RadioButton>() { rad_chn1, rad_chn2, rad_chn3, rad_chn4 };
            freqKnob = new List<Knob>() { Knob_Freq1, Knob_Freq2, Knob_Freq3, Knob_Freq4, Knob_Freq5, Knob_Freq6, Knob_Freq7, Knob_Freq8 };
            gainKnob = new List<Knob>() { Knob_Gain1, Knob_Gain2, Knob_Gain3, Knob_Gain4, Knob_Gain5, Knob_Gain6, Knob_Gain7, Knob_Gain8 };
            bwKnob = new List<Knob>() { Knob_BW1, Knob_BW2, Knob_BW3, Knob_BW4, Knob_BW5, Knob_BW6, Knob_BW7, Knob_BW8 };
            qValueKnob = new List<Knob>() { Knob_Q1, Knob_Q2, Knob_Q3, Knob_Q4, Knob_Q5, Knob_Q6, Knob_Q7, Knob_Q8 };
            freqTextBox = new List<customTextBox>() { txt_freq1, txt_freq2, txt_freq3, txt_freq4, txt_freq5, txt_freq6, txt_freq7, txt_freq8 };
            gainTextBox = new List<customTextBox>() { txt_gain1, txt_gain2, txt_gain3, txt_gain4, txt_gain5, txt_gain6, txt_gain7, txt_gain8 };
            bwTextBox = new List<customTextBox>() { txt_bw1, txt_bw2, txt_bw3, txt_bw4, txt_bw5, txt_bw6, txt_bw7, txt_bw8 };
            qValueTextBox = new List<customTextBox>() { txt_q1, txt_q2, txt_q3, txt_q4, txt_q5, txt_q6, txt_q7, txt_q8 };
            typeCombox = new List<ComboBox>() { combox_type1, combox_type2, combox_type3, combox_type4, combox_type5, combox_type6, combox_type7, combox_type8 };
            BW_Q_Lable = new List<Label>() { lbl_bw_q1, lbl_bw_q2, lbl_bw_q3, lbl_bw_q4, lbl_bw_q5, lbl_bw_q6, lbl_bw_q7, lbl_bw_q8 };
            // InitEventHandle wires the panel-wide controls (magnitude/phase, delay, bypass,
            // reset, group, BW/Q); the loop below wires the per-section controls.
            InitEventHandle();

            // These ten values are passed to InitTurnKnob on each frequency knob; only the
            // frequency knobs receive them.
            int[] knobTag = new int[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            for (int i = 0; i < 8; i++)
            {
                // The handlers read the index back with int.Parse(Tag.ToString()), so Tag must
                // stay the plain integer index.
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

                // The combo items come from AddDeviceParameter.typeName, and Type_SelectionChanged
                // maps the selected index through AddDeviceParameter.typeVal, so the two arrays
                // must stay in the same order.
                typeCombox[i].ItemsSource = AddDeviceParameter.typeName;

                typeCombox[i].Tag = i;
                typeCombox[i].FocusVisualStyle = null;
                // Knob handlers write the model and refresh the text box; the text box handlers
                // below only forward to the knob, so the knob is the single path into the model.
                freqKnob[i].InitTurnKnob(knobTag);
                freqKnob[i].ValueChanged += Freq_ValueChanged;
                gainKnob[i].ValueChanged += Gain_ValueChanged;
                bwKnob[i].ValueChanged += BW_ValueChanged;
                qValueKnob[i].ValueChanged += Q_Value_ValueChanged;
                //编辑框
                freqTextBox[i].ValueChanged += PEQView_ValueChanged;
                gainTextBox[i].ValueChanged += PEQView_ValueChanged;
                bwTextBox[i].ValueChanged += PEQView_ValueChanged;
                qValueTextBox[i].ValueChanged += PEQView_ValueChanged;

                typeCombox[i].SelectionChanged += Type_SelectionChanged;
            }



            // Radio button Tag is the channel index, which becomes Chnindex and indexes the EQ and
            // delay data lists and GroupEqBypass.
            for (int i = 0; i < radioButtons.Count; i++)
            {
                radioButtons[i].Tag = i;
                radioButtons[i].Checked += Chnn_Checked;
            }
            // Checked and Unchecked both go to Section_Checked, which reads IsChecked to decide
            // the new bypass state.
            for (int i = 0; i < checkBoxes.Count; i++)
            {
                checkBoxes[i].Tag = i;
                checkBoxes[i].Checked += Section_Checked;
                checkBoxes[i].Unchecked += Section_Checked;
            }
            // The delay text box shares the text box handler but, unlike the section boxes, writes
            // the delay model directly instead of going through the knob.
            txt_delay.ValueChanged += PEQView_ValueChanged;

            //CurrInEqViewData初始化一个默认的eq参数
            CurrInEqViewData = new INPEQViewData();
            ((BaseParam)CurrInEqViewData.EqParam).InitParam();
            // This default object is not part of iNPEQViewDatas; it is replaced as soon as the
            // data list setter or a channel selection runs.
            CurrInEqViewData.ChanNumber = 0;

            // InitFilter fills the default filter list so InitPeq_parameter has filter values to
            // show. At this point _iNPEQViewDatas is still null, so Section_Checked and
            // Chnn_Checked return early while the controls are first set.
            AddDeviceParameter.InitFilter(CurrInEqViewData.EqParam.EQFilter);

            //初始化peq参数
            InitPeq_parameter();

        }

        /// <summary>
        /// ，编辑框值改变，映射到knob
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PEQView_ValueChanged(object sender, EventArgs e)
        {
            // Copies a text box value into its knob. The knob's own ValueChanged handler then
            // converts the value, stores it in the model and writes it back to the text box.
            customTextBox txt = (customTextBox)sender;
            // Tag holds the section index set in the constructor; for txt_delay no Tag is set
            // here, which is never used because the delay branch does not need an index.
            int index = int.Parse(txt.Tag.ToString());
            if (freqTextBox.Contains(txt))
            {
                freqKnob[index].Value = txt.Value;
                return;
            }
            if (gainTextBox.Contains(txt))
            {
                gainKnob[index].Value = txt.Value;
                return;
            }
            if (bwTextBox.Contains(txt))
            {
                bwKnob[index].Value = txt.Value;
                return;
            }
            if (qValueTextBox.Contains(txt))
            {
                qValueKnob[index].Value = txt.Value;
                return;
            }
            // The delay text box bypasses Knob_delay; the model's USec PropertyChanged handler
            // then moves the knob.
            if (txt.Equals(txt_delay))
            {
                // An explicit cast truncates the fractional part, so 12.7 becomes 12.
                CurrInDelayViewData.DelayParam.USec.Value = (UInt16)txt.Value;
                return;
            }

        }

        /// <summary>
        /// 幅度响应还是相应响应发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_magn_phase_Checked(object sender, RoutedEventArgs e)
        {
            // rad_magn and rad_phase share this handler, and only rad_phase's state is read: phase
            // is shown exactly when rad_phase is checked.
            dsp_Diagram.IsShowPhase = rad_phase.IsChecked.Value;
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitEventHandle()
        {
            //幅度或相位选择
            rad_magn.Checked += Rad_magn_phase_Checked;
            rad_phase.Checked += Rad_magn_phase_Checked;

            //delay改变
            Knob_delay.ValueChanged += Knob_delay_ValueChanged;
            //查看所有peq
            btn_all_view.PreviewMouseLeftButtonDown += Btn_all_view_PreviewMouseLeftButtonDown;
            //delay+
            btn_delay_add.PreviewMouseLeftButtonDown += Btn_delay_PreviewMouseDown;
            // Each button gets three handlers: mouse down starts the repeat timer, Click applies
            // one step, and mouse up stops the timer. A press held for about one second therefore
            // gives two timer steps plus the Click step.
            btn_delay_add.Click += Btn_delay_Click;
            btn_delay_add.PreviewMouseLeftButtonUp += Btn_delay_PreviewMouseLeftButtonUp;

            //delay-
            btn_delay_del.PreviewMouseLeftButtonDown += Btn_delay_PreviewMouseDown;
            btn_delay_del.Click += Btn_delay_Click;
            btn_delay_del.PreviewMouseLeftButtonUp += Btn_delay_PreviewMouseLeftButtonUp;
            //全部bypass
            chn_allBypass.Checked += Chn_allBypass_Checked;
            chn_allBypass.Unchecked += Chn_allBypass_Checked;

            //全部平响应
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            //eq组
            group_bypass.Checked += Group_bypass_Checked;
            group_bypass.Unchecked += Group_bypass_Checked;

            //带宽和q值选择
            rad_bw.Checked += Rad_BW_Q_Checked;
            rad_Q.Checked += Rad_BW_Q_Checked;
        }

        /// <summary>
        /// BW和Q值的选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_BW_Q_Checked(object sender, RoutedEventArgs e)
        {
            // Switching between BW and Q display only changes visibility, so each section's layout
            // is recomputed from its current filter type.
            for (int i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                SubValue_Changed(i, CurrInEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
        }

        /// <summary>
        /// 查看所有peq
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_all_view_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens a modal magnitude/phase dialog for the PEQ curves of the device at this view's
            // IP; the call blocks until the dialog closes.
            Dialog.MagnPhaseView peqDialog = new Dialog.MagnPhaseView(WpfApp.HelpParamter.ParamteEnum.MagnPhase.PEQ, this.IP);
            peqDialog.ShowDialog();
        }

        /// <summary>
        /// 改变语言
        /// </summary>
        public void ChangeLanuage()
        {
            // Each LanguageConfig entry is an array indexed by LangCode, so every entry must have
            // an element for each supported language.
            rad_magn.Content = LanguageConfig.magnitude[LanguageConfig.LangCode];
            rad_phase.Content = LanguageConfig.phase[LanguageConfig.LangCode];
            btn_all_view.Content = LanguageConfig.view[LanguageConfig.LangCode];
            lbl_delay.Content = LanguageConfig.Delay[LanguageConfig.LangCode] + "(ms)";

            //Eq组
            group_bypass.Content = LanguageConfig.EQGroup[LanguageConfig.LangCode];
            //全部bypass
            chn_allBypass.Content = chn_allBypass.IsChecked.Value ? LanguageConfig.AllBypass[LanguageConfig.LangCode] : LanguageConfig.unAllBypass[LanguageConfig.LangCode];
            //全部平响应
            btn_reset.Content = LanguageConfig.Reset[LanguageConfig.LangCode];
            lbl_freq.Content = LanguageConfig.FreqUnit[LanguageConfig.LangCode];
            lbl_gain.Content = LanguageConfig.GainUnit[LanguageConfig.LangCode];
            rad_bw.Content = LanguageConfig.BWUnit1[LanguageConfig.LangCode];
            rad_Q.Content = LanguageConfig.BWUnit2[LanguageConfig.LangCode];
            for (int i = 0; i < 8; i++)
            {
                // The bypass check box text follows its current state, so refreshing the language
                // keeps the label consistent with IsChecked.
                checkBoxes[i].Content = checkBoxes[i].IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            }
        }

        /// <summary>
        /// 各通道的eq组选择状态
        /// </summary>
        public List<bool> GroupEqBypass = new List<bool>() { false, false, false, false };
        /// <summary>
        /// eq组选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Group_bypass_Checked(object sender, RoutedEventArgs e)
        {
            // The group flag is stored per channel; GroupEqBypass has four entries, one per
            // channel radio button, and Chnindex selects the entry.
            GroupEqBypass[Chnindex] = group_bypass.IsChecked.Value;
            dsp_Diagram.IsDrawGroup = GroupEqBypass[Chnindex];
        }

        /// <summary>
        /// 均衡重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // A confirmation dialog runs first; the reset proceeds only if it returns true. The
            // .Value access assumes the helper does not return null.
            bool? isreset = MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.isResetParamter[LanguageConfig.LangCode], true);
            if (!isreset.Value)
                return;
            //先给值再重置
            CurrInEqViewData.EqParam.FlattenAll.Value = true;
            //不发送设备
            if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                // Device sending is turned off around the reset so the many filter writes below
                // are not sent one by one; it is turned back on at the end.
                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
            }

            // FlattenAll is set to true before InitFilter and false afterwards, so any listener on
            // FlattenAll sees the reset start and end around the filter reinitialisation.
            AddDeviceParameter.InitFilter(CurrInEqViewData.EqParam.EQFilter);
            // After the reset every section is left bypassed through ByPassAll.
            CurrInEqViewData.EqParam.ByPassAll.Value = true;

            // This write returns FlattenAll to false, ending the reset on this channel.
            CurrInEqViewData.EqParam.FlattenAll.Value = false;

            // When this channel is in a link of more than one input, FlattenAll is also cleared on
            // every linked channel's data, including this channel's own entry in the list.
            if (LinkParameter != null && AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                for (int i = 0; i < LinkParameter.inputLink.Count; i++)
                {
                    if (LinkParameter.inputLink[i])
                    {
                        iNPEQViewDatas[i].EqParam.FlattenAll.Value = false;
                    }
                }
            }
            //重置完之后发送设备
            if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                // Sending is turned back on only if the device entry exists, matching the check
                // that turned it off.
                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
            }
        }

        /// <summary>
        /// 所有段bypass
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chn_allBypass_Checked(object sender, RoutedEventArgs e)
        {
            // The button text shows the new state in the current language before the model is
            // updated.
            chn_allBypass.Content = chn_allBypass.IsChecked.Value ? LanguageConfig.AllBypass[LanguageConfig.LangCode] : LanguageConfig.unAllBypass[LanguageConfig.LangCode];
            CurrInEqViewData.EqParam.ByPassAll.Value = chn_allBypass.IsChecked.Value;

            // Without a link setting, the change affects only this channel.
            if (LinkParameter == null)
                return;
            // The link event fires only when more than one input is linked and the current channel
            // is one of them; Link_EventHandle then copies this channel's EQ into each linked
            // channel.
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInEqViewData, null);
            }
        }

        /// <summary>
        /// delay 鼠标抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_delay_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing CurrBtn before stopping the timer means a tick that is already queued does
            // nothing.
            CurrBtn = null;
            timerHelp.Enabled = false;
            timerHelp.Stop();

        }
        /// <summary>
        /// delay +- 点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_delay_Click(object sender, RoutedEventArgs e)
        {
            // A single click on either delay button applies one step.
            Button btn = (Button)sender;
            SetSubValue(btn);
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_delay_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Remembers which button is held so each timer tick knows whether to add or subtract.
            this.CurrBtn = (Button)sender;
            timerHelp.Enabled = true;
            timerHelp.Start();

        }

        /// <summary>
        /// 定时器滴答
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TimerHelp_Tick(object sender, EventArgs e)
        {
            // CurrBtn is null after mouse up, so ticks after release do not change the delay.
            if (CurrBtn != null)
            {
                SetSubValue(CurrBtn);
            }
        }

        /// <summary>
        /// 设置SubValue
        /// </summary>
        /// <param name="btn"></param>
        private void SetSubValue(Button btn)
        {
            // Any button other than btn_delay_add is treated as the minus button. Each step is 2
            // raw units on Knob_delay.
            if (btn == btn_delay_add)
            {
                // Knob_delay_ValueChanged then clamps against the group delay and writes the
                // model.
                Knob_delay.Value += 2;
                return;
            }
            Knob_delay.Value -= 2;
        }

        /// <summary>
        /// delay 值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Knob_delay_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // When the current input channel is in a group for this device, the channel delay is
            // capped so that channel delay plus group delay cannot exceed the knob maximum. For
            // example, with Maximum 1000 and a group delay of 300, a knob value of 800 is set back
            // to 700.
            if (GroupParameter != null && GroupParameter.InputChnnGroup.ContainsKey(IP) && GroupParameter.InputChnnGroup[IP][Chnindex])
            {
                // Writing Knob_delay.Value inside its own ValueChanged handler raises the handler
                // again with the clamped value, which then passes this check.
                if (Knob_delay.Value > Knob_delay.Maximum - GroupParameter.inDelayViewData.DelayParam.USec.Value)
                {
                    Knob_delay.Value = Knob_delay.Maximum - GroupParameter.inDelayViewData.DelayParam.USec.Value;
                }
            }
            // CurrInDelayViewData is null until InDelayViewDatas is assigned, so before that the
            // knob moves without touching any model.
            if (CurrInDelayViewData != null)
            {
                CurrInDelayViewData.DelayParam.USec.Value = Convert.ToUInt16(Knob_delay.Value);
                txt_delay.Value = CurrInDelayViewData.DelayParam.USec.Value;
            }
        }

        /// <summary>
        /// 设置滤波器类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only Tag and SelectedIndex are read; the event arguments are not used.
            ComboBox combox = (ComboBox)sender;
            int tag = int.Parse(combox.Tag.ToString());

            // SelectedIndex is used as a position in typeVal, the value array that matches the
            // typeName items shown in the combo box. The SubType PropertyChanged handler then
            // updates the section layout and forwards the change to linked channels.
            CurrInEqViewData.EqParam.EQFilter[tag].SubType.Value = AddDeviceParameter.typeVal[combox.SelectedIndex];
        }
        /// <summary>
        /// 频率值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Freq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Moving a frequency knob stores the rounded value in the filter and writes the stored
            // value back to the text box, so the text box always shows the integer that was
            // stored.
            Knob knob = (Knob)sender;
            int tag = int.Parse(knob.Tag.ToString());

            // Convert.ToUInt32 rounds to the nearest integer, with halves going to the even
            // neighbour: 1000.5 becomes 1000 and 1001.5 becomes 1002.
            CurrInEqViewData.EqParam.EQFilter[tag].Freq.Value = Convert.ToUInt32(knob.Value);
            freqTextBox[tag].Value = CurrInEqViewData.EqParam.EQFilter[tag].Freq.Value;

        }
        /// <summary>
        /// 增益值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Knob knob = (Knob)sender;
            int tag = int.Parse(knob.Tag.ToString());

            // Convert.ToInt32 rounds the same way and keeps the sign, so gain can be negative.
            CurrInEqViewData.EqParam.EQFilter[tag].Gain.Value = Convert.ToInt32(knob.Value);
            gainTextBox[tag].Value = CurrInEqViewData.EqParam.EQFilter[tag].Gain.Value;

        }
        /// <summary>
        /// 带宽值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BW_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Knob knob = (Knob)sender;
            int tag = int.Parse(knob.Tag.ToString());

            // The bandwidth knob writes the filter's QValue field, which is kept separate from the
            // Q_Value field written by the Q knob.
            CurrInEqViewData.EqParam.EQFilter[tag].QValue.Value = Convert.ToInt32(knob.Value);
            bwTextBox[tag].Value = CurrInEqViewData.EqParam.EQFilter[tag].QValue.Value;
        }
        /// <summary>
        /// q值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Q_Value_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Knob knob = (Knob)sender;
            int tag = int.Parse(knob.Tag.ToString());

            // The Q knob writes Q_Value; the BW and Q knobs of a section are shown one at a time
            // by SubValue_Changed, depending on rad_bw.
            CurrInEqViewData.EqParam.EQFilter[tag].Q_Value.Value = Convert.ToInt32(knob.Value);
            qValueTextBox[tag].Value = CurrInEqViewData.EqParam.EQFilter[tag].Q_Value.Value;
        }

        /// <summary>
        /// 段 bypass 调节
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Section_Checked(object sender, RoutedEventArgs e)
        {
            // The check box text is updated even when no data list is assigned, so the label
            // follows the box during construction.
            CheckBoxEx check = (CheckBoxEx)sender;
            check.Content = check.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            int tag = int.Parse(check.Tag.ToString());
            // Before iNPEQViewDatas is assigned, for example during construction, the check state
            // is not written to the model.
            if (_iNPEQViewDatas == null || _iNPEQViewDatas.Count <= 0)
                return;
            // The filter's ByPass is the inverse of IsChecked: a checked box means ByPass false.
            // InitPeq_parameter and Bypass_PropertyChanged apply the same inversion in the other
            // direction.
            CurrInEqViewData.EqParam.EQFilter[tag].ByPass.Value = !check.IsChecked.Value;
        }

        public event EventHandler mouseup;
        /// <summary>
        /// 通道改变事件
        /// </summary>
        public event EventHandler ChnIndexChanged;
        /// <summary>
        /// 通道选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chnn_Checked(object sender, RoutedEventArgs e)
        {
            // Channel changes are ignored until the EQ data list is assigned, so Chnindex cannot
            // point past an empty list.
            if (_iNPEQViewDatas == null || _iNPEQViewDatas.Count <= 0)
                return;
            // The radio button Tag, 0 to 3, becomes the current channel index used by every
            // handler afterwards.
            Chnindex = int.Parse((sender as RadioButton).Tag.ToString());
            // The new channel index is passed as the sender argument, boxed as an int, rather than
            // this view.
            ChnIndexChanged?.Invoke(this.Chnindex, null);
            // Both current data objects must be switched before the Init calls, which read from
            // them; InDelayViewDatas must also be assigned by now or this line fails.
            CurrInEqViewData = iNPEQViewDatas[Chnindex];
            CurrInDelayViewData = InDelayViewDatas[Chnindex];
            //初始化peqview
            InitPeq_parameter();
            //初始化delayview
            InitDelay_parameter();

            // Group display is updated after the controls are rebound: the group delay label shows
            // only for grouped channels, and the group curve follows this channel's stored group
            // flag.
            if (GroupParameter != null)
            {
                // If the group setting has no entry for this device, the method returns and the
                // group label and diagram flag keep their previous state.
                if (!_GroupParameter.InputChnnGroup.ContainsKey(IP))
                {
                    return;
                }

                bool isred = GroupParameter.InputChnnGroup[IP][Chnindex];
                lbl_groupDelay.Visibility = isred ? Visibility.Visible : Visibility.Collapsed;
                lbl_groupDelay.Content = AddDeviceParameter.GetStringFarmat(GroupParameter.inDelayViewData.DelayParam.USec.Value, 2, 0);

                // Restores the group drawing flag saved for this channel by Group_bypass_Checked.
                dsp_Diagram.IsDrawGroup = GroupEqBypass[Chnindex];
            }
            else
            {
                // Without a group setting, group drawing is turned off and every channel's group
                // flag is cleared.
                lbl_groupDelay.Visibility = Visibility.Collapsed;
                dsp_Diagram.IsDrawGroup = false;
                GroupEqBypass = new List<bool>() { false, false, false, false };
            }

        }

        /// <summary>
        /// 初始化Group
        /// </summary>
        void InitGroupParameter()
        {
            // Called from the GroupParameter setter; it does nothing when there is no group or
            // when the group has no channel map for this device.
            if (GroupParameter == null)
            {
                return;
            }
            if (!GroupParameter.InputChnnGroup.ContainsKey(IP))
            {
                return;
            }
            // The label is visible only when the current channel is marked in the group's input
            // channel map for this IP.
            bool isred = GroupParameter.InputChnnGroup[IP][Chnindex];
            lbl_groupDelay.Visibility = isred ? Visibility.Visible : Visibility.Collapsed;
            lbl_groupDelay.Content = AddDeviceParameter.GetStringFarmat(GroupParameter.inDelayViewData.DelayParam.USec.Value, 2, 0);

            //注册事件
            GroupParameter.GroupDelay_PropertyChanged -= GroupUSec_PropertyChanged;
            // Unsubscribing before subscribing keeps the handler attached once even if this method
            // runs several times for the same group.
            GroupParameter.GroupDelay_PropertyChanged += GroupUSec_PropertyChanged;

            // The diagram draws the group's filter list alongside the channel's own filters when
            // IsDrawGroup is set.
            dsp_Diagram.GroupFilterList = GroupParameter.INPEQViewData.EqParam.EQFilter;
            // The group's ByPassAll is mirrored into the diagram; the handler is detached first to
            // avoid a second subscription.
            GroupParameter.INPEQViewData.EqParam.ByPassAll.PropertyChanged -= GroupParameterByPassAll_PropertyChanged;
            GroupParameter.INPEQViewData.EqParam.ByPassAll.PropertyChanged += GroupParameterByPassAll_PropertyChanged;
        }

        /// <summary>
        /// 分组ByPass改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupParameterByPassAll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is the group's ByPassAll value object, cast to read its new bool.
            dsp_Diagram.GroupByPassAll.Value = (sender as Tiger.bas.NetData.NotifyValue<bool>).Value;
        }

        /// <summary>
        /// 分组delay改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupUSec_PropertyChanged(object sender, EventArgs e)
        {
            // Reacts to group delay changes; only input groups that include the current channel
            // update the label and re-clamp the knob.
            if (GroupParameter == null)
            {
                return;
            }
            if (!GroupParameter.InputChnnGroup.ContainsKey(IP))
            {
                return;
            }
            // Only groups marked as input groups affect this input panel.
            if (GroupParameter.InputChnnGroup[IP][Chnindex] && GroupParameter.InOrOut == GroupParameter.inOrout.In)
            {
                lbl_groupDelay.Content = AddDeviceParameter.GetStringFarmat(GroupParameter.inDelayViewData.DelayParam.USec.Value, 2, 0);
                // A larger group delay lowers the room left for the channel delay. For example,
                // with Maximum 1000 and the group delay raised to 400, a knob at 700 is moved to
                // 600.
                if (Knob_delay.Value > Knob_delay.Maximum - GroupParameter.inDelayViewData.DelayParam.USec.Value)
                {
                    Knob_delay.Value = Knob_delay.Maximum - GroupParameter.inDelayViewData.DelayParam.USec.Value;
                }
            }

        }

        /// <summary>
        /// Assigning a link setting attaches Link_EventHandle to its link event so that changes
        /// forwarded by any linked view are applied here.
        /// </summary>
        public WpfApp.HelpParamter.LinkParameter LinkParameter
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
                    // Removing before adding keeps one subscription when the same link object is
                    // assigned again.
                    _LinkParameter.LinkEventHandle -= Link_EventHandle;
                    _LinkParameter.LinkEventHandle += Link_EventHandle;
                }
            }
        }
        /// <summary>
        /// 当前通道
        /// </summary>
        public int Chnindex;
        /// <summary>
        /// 延时当前的闪存参数
        /// </summary>
        InDelayViewData CurrInDelayViewData
        {
            // Set by the InDelayViewDatas setter and by Chnn_Checked; null until delay data is
            // assigned, which InitDelay_parameter and Knob_delay_ValueChanged check.
            get;
            set;
        }
        /// <summary>
        /// 延时闪存参数
        /// </summary>
        public List<InDelayViewData> InDelayViewDatas
        {
            // Assigning the list selects the entry for the current Chnindex and rebinds the delay
            // controls; an empty or null list leaves the current delay binding unchanged.
            get
            {
                return _InDelayViewDatas;
            }
            set
            {
                _InDelayViewDatas = value;
                if (_InDelayViewDatas != null && _InDelayViewDatas.Count > 0)
                {
                    // Chnindex must be a valid position in the new list.
                    CurrInDelayViewData = _InDelayViewDatas[Chnindex];
                    InitDelay_parameter();
                }
            }
        }
        /// <summary>
        /// 延时闪存参数
        /// </summary>
        private List<InDelayViewData> _InDelayViewDatas;
        /// <summary>
        /// 链接参数
        /// </summary>
        public LinkParameter _LinkParameter;
        /// <summary>
        /// 初始化延时参数
        /// </summary>
        void InitDelay_parameter()
        {
            // Rebinds the delay knob and text box to the current channel's delay value and its
            // min/max limits.
            if (CurrInDelayViewData == null)
                return;

            // The USec handler is detached while the controls are set: setting Knob_delay.Value
            // runs Knob_delay_ValueChanged, which writes USec, and without detaching that write
            // would refresh the knob again and forward the delay to linked channels.
            CurrInDelayViewData.DelayParam.USec.PropertyChanged -= USec_PropertyChanged;
            //延时值
            Knob_delay.Maximum = CurrInDelayViewData.DelayParam.USec.max;
            // The range is set before the value, so the value is placed against this channel's
            // limits rather than the previous channel's.
            Knob_delay.Minimum = CurrInDelayViewData.DelayParam.USec.min;
            Knob_delay.Value = CurrInDelayViewData.DelayParam.USec.Value;

            // The text box gets the same limits as the knob so both controls accept the same
            // range.
            txt_delay.MaxValue = CurrInDelayViewData.DelayParam.USec.max;
            txt_delay.MinValue = CurrInDelayViewData.DelayParam.USec.min;
            txt_delay.Value = CurrInDelayViewData.DelayParam.USec.Value;

            // Reattached only after the controls match the model, so later model changes reach the
            // knob.
            CurrInDelayViewData.DelayParam.USec.PropertyChanged += USec_PropertyChanged;
        }
        /// <summary>
        /// 分组参数
        /// </summary>
        public WpfApp.HelpParamter.GroupParameter GroupParameter
        {
            // Assigning null hides the group delay label, turns off group drawing and clears every
            // channel's group flag; assigning a group runs InitGroupParameter.
            get
            {
                return _GroupParameter;
            }

            set
            {
                // Detaches the previous group's delay handler from its USec value before switching
                // groups.
                if (_GroupParameter != null)
                {
                    _GroupParameter.inDelayViewData.DelayParam.USec.PropertyChanged -= GroupUSec_PropertyChanged;
                }
                _GroupParameter = value;
                if (_GroupParameter != null)
                {
                    // Uses the current Chnindex, so the label reflects whichever channel is
                    // selected when the group is assigned.
                    InitGroupParameter();
                }
                else
                {
                    // Each channel's group flag is reset to false, matching the four-entry list
                    // created at declaration.
                    lbl_groupDelay.Visibility = Visibility.Collapsed;
                    dsp_Diagram.IsDrawGroup = false;
                    GroupEqBypass = new List<bool>() { false, false, false, false };
                }
            }
        }

        /// <summary>
        /// 分组参数
        /// </summary>
        private GroupParameter _GroupParameter;
        /// <summary>
        /// 延时Delay值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void USec_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors a delay model change into the knob; the knob handler then updates the text
            // box and re-applies the group cap.
            Knob_delay.Value = CurrInDelayViewData.DelayParam.USec.Value;

            if (LinkParameter == null)
                return;
            // Like the EQ handlers, the delay is forwarded only when more than one input is linked
            // and the current channel is among them.
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInDelayViewData, null);
            }
        }
        /// <summary>
        /// 当前显示的eq参数
        /// </summary>
        public INPEQViewData CurrInEqViewData
        {
            // The EQ data bound to the controls; it is either the constructor's default object or
            // an entry of iNPEQViewDatas.
            get;
            set;
        }

        /// <summary>
        /// eq参数
        /// </summary>
        public List<INPEQViewData> iNPEQViewDatas
        {
            // Assigning the list binds the entry at Chnindex and rebinds all section controls; a
            // null or empty list leaves the current binding unchanged.
            get { return _iNPEQViewDatas; }
            set
            {
                _iNPEQViewDatas = value;
                // Chnindex must be a valid position in the new list.
                if (_iNPEQViewDatas != null && _iNPEQViewDatas.Count > 0)
                {
                    CurrInEqViewData = _iNPEQViewDatas[Chnindex];
                    InitPeq_parameter();
                }
            }
        }

        /// <summary>
        /// eq参数
        /// </summary>
        private List<INPEQViewData> _iNPEQViewDatas;

        /// <summary>
        /// 初始化eq参数
        /// </summary>
        void InitPeq_parameter()
        {
            // Rebinds every section's controls to CurrInEqViewData. It assumes EQFilter has at
            // most eight entries, because index i also indexes the eight-element control lists.
            if (CurrInEqViewData == null)
                return;
            // IsInitParamter is true while controls are being set, so Link_EventHandle ignores any
            // link event raised during the rebind.
            IsInitParamter = true;
            // The diagram draws from the same parameter object the controls edit, so control
            // changes appear on the curve.
            dsp_Diagram.PeqParam = CurrInEqViewData.EqParam;
            //eq组bypass
            group_bypass.IsChecked = GroupEqBypass[Chnindex];

            //全部bypass
            chn_allBypass.IsChecked = CurrInEqViewData.EqParam.ByPassAll.Value;
            // ByPassAll's handler is reattached before the section loop; the section handlers stay
            // detached until each section's controls have been set.
            CurrInEqViewData.EqParam.ByPassAll.PropertyChanged -= ByPassAll_PropertyChanged;
            CurrInEqViewData.EqParam.ByPassAll.PropertyChanged += ByPassAll_PropertyChanged;
            // Each section is rebound in a fixed order: detach the model handlers, set the
            // controls, choose the combo index, reattach the handlers, then fix the layout for the
            // filter type.
            for (int i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                // With these handlers detached, the writes back into the model made by the knob
                // and check box handlers during setup do not refresh all knobs or forward to
                // linked channels.
                CurrInEqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged -= Bypass_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Freq.PropertyChanged -= Freq_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Gain.PropertyChanged -= Gain_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].QValue.PropertyChanged -= QValue_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].SubType.PropertyChanged -= SubType_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Q_Value.PropertyChanged -= Q_Value_PropertyChanged;

                //段bypass
                checkBoxes[i].IsChecked = !CurrInEqViewData.EqParam.EQFilter[i].ByPass.Value;
                //频率
                freqKnob[i].Maximum = CurrInEqViewData.EqParam.EQFilter[i].Freq.max;
                // Each knob and text box gets the field's max and min before its value, so the
                // value is taken against this filter's limits.
                freqKnob[i].Minimum = CurrInEqViewData.EqParam.EQFilter[i].Freq.min;
                freqKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Freq.Value;

                freqTextBox[i].MaxValue = CurrInEqViewData.EqParam.EQFilter[i].Freq.max;
                freqTextBox[i].MinValue = CurrInEqViewData.EqParam.EQFilter[i].Freq.min;
                freqTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Freq.Value;

                //增益
                gainKnob[i].Maximum = CurrInEqViewData.EqParam.EQFilter[i].Gain.max;
                gainKnob[i].Minimum = CurrInEqViewData.EqParam.EQFilter[i].Gain.min;
                gainKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Gain.Value;

                gainTextBox[i].MaxValue = CurrInEqViewData.EqParam.EQFilter[i].Gain.max;
                gainTextBox[i].MinValue = CurrInEqViewData.EqParam.EQFilter[i].Gain.min;
                gainTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Gain.Value;

                //带宽
                bwKnob[i].Maximum = CurrInEqViewData.EqParam.EQFilter[i].QValue.max;
                bwKnob[i].Minimum = CurrInEqViewData.EqParam.EQFilter[i].QValue.min;
                bwKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].QValue.Value;

                bwTextBox[i].MaxValue = CurrInEqViewData.EqParam.EQFilter[i].QValue.max;
                bwTextBox[i].MinValue = CurrInEqViewData.EqParam.EQFilter[i].QValue.min;
                bwTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].QValue.Value;

                //q值
                qValueKnob[i].Maximum = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.max;
                qValueKnob[i].Minimum = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.min;
                qValueKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.Value;

                qValueTextBox[i].MaxValue = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.max;
                qValueTextBox[i].MinValue = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.min;
                qValueTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.Value;

                // GetFilterTypeIndex maps the SubType name to a combo index. Setting SelectedIndex
                // raises Type_SelectionChanged, which writes SubType back while its handler is
                // still detached.
                typeCombox[i].SelectedIndex = AddDeviceParameter.GetFilterTypeIndex(CurrInEqViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                // The handlers are reattached after every control for this section is set, so
                // later model changes reach the controls.
                CurrInEqViewData.EqParam.EQFilter[i].Freq.PropertyChanged += Freq_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Gain.PropertyChanged += Gain_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].QValue.PropertyChanged += QValue_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].SubType.PropertyChanged += SubType_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Q_Value.PropertyChanged += Q_Value_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged += Bypass_PropertyChanged;
                // Visibility depends on both the filter type and the BW/Q radio, so it is
                // recomputed on every rebind.
                SubValue_Changed(i, CurrInEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
            // Cleared only at the normal end; if a step above throws, IsInitParamter stays true
            // until Link_EventHandle's catch block clears it.
            IsInitParamter = false;
        }

        /// <summary>
        /// ByPass改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ByPassAll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Setting IsChecked raises Chn_allBypass_Checked, which writes the same value back and
            // may forward it to linked channels.
            chn_allBypass.IsChecked = CurrInEqViewData.EqParam.ByPassAll.Value;
        }

        /// <summary>
        /// q值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Q_Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All sections are refreshed, not only the one that changed; the knob handlers then
            // update the matching text boxes.
            for (int i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                qValueKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.Value;
            }

            // Forwarding follows the same rule as the other handlers: a link with more than one
            // member that includes the current channel.
            if (LinkParameter == null)
                return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInEqViewData, null);
            }
        }
        /// <summary>
        /// A filter type change updates every section's combo box and layout, then forwards the EQ
        /// to linked channels.
        /// </summary>
        private void SubType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Setting SelectedIndex to the index it already has raises no SelectionChanged, so
            // only the section whose type changed writes back.
            for (int i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                typeCombox[i].SelectedIndex = AddDeviceParameter.GetFilterTypeIndex(CurrInEqViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                SubValue_Changed(i, CurrInEqViewData.EqParam.EQFilter[i].SubType.Value);
            }

            if (LinkParameter == null)
                return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInEqViewData, null);
            }
        }
        /// <summary>
        /// Refreshes the bandwidth knobs from the QValue fields; the knob handler then rewrites the
        /// same value and updates the text box.
        /// </summary>
        private void QValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                bwKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].QValue.Value;
            }

            if (LinkParameter == null)
                return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInEqViewData, null);
            }
        }
        /// <summary>
        /// Refreshes every gain knob from the model and forwards the EQ to linked channels.
        /// </summary>
        private void Gain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                gainKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Gain.Value;
            }

            if (LinkParameter == null)
                return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInEqViewData, null);
            }
        }
        /// <summary>
        /// Refreshes every frequency knob from the model and forwards the EQ to linked channels.
        /// </summary>
        private void Freq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                freqKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Freq.Value;
            }

            if (LinkParameter == null)
                return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInEqViewData, null);
            }
        }
        /// <summary>
        /// Rewrites every section check box with the inverse of its filter's ByPass;
        /// Section_Checked then writes the same value back.
        /// </summary>
        private void Bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (int i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                checkBoxes[i].IsChecked = !CurrInEqViewData.EqParam.EQFilter[i].ByPass.Value;
            }

            if (LinkParameter == null)
                return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1 && LinkParameter.inputLink[Chnindex])
            {
                LinkParameter.LinkEventHandle?.Invoke(CurrInEqViewData, null);
            }
        }
        /// <summary>
        /// Shows or hides a section's controls for filter type subtype. Types not listed in the
        /// switch leave the section's visibility as it was.
        /// </summary>
        private void SubValue_Changed(int i, EqFilterType subtype)
        {
            // rad_bw decides which width control a type that has one shows: when it is checked,
            // bandwidth is shown where the type uses bandwidth and Q is hidden.
            switch (subtype)
            {
                // PEQ shows frequency and gain, plus either bandwidth or Q according to rad_bw,
                // and the label names whichever is shown.
                case EqFilterType.PEQ:

                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    // With rad_bw checked, the BW knob and box are shown and the Q ones hidden;
                    // unchecked is the reverse.
                    bwKnob[i].Visibility = rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    bwTextBox[i].Visibility = rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;

                    BW_Q_Lable[i].Visibility = Visibility.Visible;
                    BW_Q_Lable[i].Content = (rad_bw.IsChecked.Value ? "BW" : "Q");
                    qValueKnob[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    break;
                // These low-pass and high-pass types show frequency and gain only, with no width
                // control.
                case EqFilterType.LP_BW_BUTTERWOETH:
                case EqFilterType.LP_BW_LINEARPHAZ:
                case EqFilterType.HP_BW_BUTTERWOETH:
                case EqFilterType.HP_BW_LINEARPHAZ:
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
                // These types show only frequency; gain, bandwidth and Q are hidden.
                case EqFilterType.LSeq:
                case EqFilterType.HP_BW_LEGRENDE:
                case EqFilterType.LP_BW_BESSEL:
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
                // These types show frequency, and Q only when rad_bw is not checked; they never
                // show bandwidth.
                case EqFilterType.LP_Q_LINKWITHTZ:
                case EqFilterType.HP_Q_LINKWITHTZ:
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Collapsed;
                    gainTextBox[i].Visibility = Visibility.Collapsed;
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = rad_bw.IsChecked.Value ? Visibility.Collapsed : Visibility.Visible;
                    BW_Q_Lable[i].Content = "Q";
                    qValueKnob[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    break;
                // The shelf types show frequency and gain, and Q only when rad_bw is not checked.
                case EqFilterType.LSlope: //LShelving
                case EqFilterType.HSlope://HShelving
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    bwKnob[i].Visibility = Visibility.Collapsed;
                    bwTextBox[i].Visibility = Visibility.Collapsed;

                    BW_Q_Lable[i].Visibility = rad_bw.IsChecked.Value ? Visibility.Collapsed : Visibility.Visible;
                    BW_Q_Lable[i].Content = "Q";
                    qValueKnob[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 链接事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Link_EventHandle(object sender, EventArgs e)
        {
            // Applies a linked change: the EQ or delay object passed as sender is copied into
            // every channel marked in inputLink.
            try
            {
                // Link events raised while controls are being rebound are ignored, so rebinding
                // one channel does not overwrite the others.
                if (LinkParameter != null && !IsInitParamter)
                {
                    //eq参数
                    if (sender is INPEQViewData)
                    {
                        // Sending to the device is turned off while several channels are
                        // overwritten and turned back on once all copies are done.
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                        {
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                        }
                        INPEQViewData srcEqParam = (INPEQViewData)sender;
                        // The copy also reaches the source channel's own entry when it is marked
                        // in inputLink.
                        for (int i = 0; i < LinkParameter.inputLink.Count; i++)
                        {
                            if (LinkParameter.inputLink[i])
                            {
                                // ByPassAll is assigned explicitly before Paste, so linked
                                // channels receive the source's all-bypass state.
                                iNPEQViewDatas[i].EqParam.ByPassAll.Value = srcEqParam.EqParam.ByPassAll.Value;
                                // Paste copies the source EQ into the linked channel. When that
                                // channel is the one shown, its PropertyChanged handlers refresh
                                // the controls and may raise the link event again, with the same
                                // values.
                                iNPEQViewDatas[i].Paste(srcEqParam);
                            }
                        }
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                        {
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                        }
                    }
                    else if (sender is InDelayViewData)
                    {
                        // Delay links follow the same pattern: sending off, copy to each marked
                        // channel, sending back on.
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                        {
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                        }
                        InDelayViewData srcdelayParam = (InDelayViewData)sender;
                        for (int i = 0; i < LinkParameter.inputLink.Count; i++)
                        {
                            if (LinkParameter.inputLink[i])
                            {
                                // Each marked channel's delay data receives the source delay
                                // through Paste.
                                InDelayViewDatas[i].Paste(srcdelayParam);
                            }
                        }
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                        {
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the copy. Sending is turned back on only when the device
                // entry exists and reports online.
                if (AddDeviceParameter.MainViewModelList.ContainsKey(IP) && AddDeviceParameter.MainViewModelList[IP].IsOnline)
                {
                    AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                }
                // Also clears the rebind flag, so later link events are applied again.
                IsInitParamter = false;
            }

        }

    }
}
