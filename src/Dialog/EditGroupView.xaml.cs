/*
 * Code-behind for a dialog that edits one input group: its mute, polarity invert, channel gain and
 * delay, and an eight-band EQ drawn on dsp_Diagram. Controls write into the view-data objects held
 * by GroupParameter, and PropertyChanged handlers on those values push changes back into the
 * controls. Text boxes drive their knob or slider, which stores the rounded value and echoes it
 * back to the box. Assigning GroupParameter binds everything through InitParameter. Assigning
 * InputGroupList summarizes member mute and invert states on tri-state buttons. Releasing a knob,
 * slider or the diagram raises GroupParameter's mouse-up callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static Tiger.bas.Core.Topo_S;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.Dspdiagram;
using WpfApp.HelpParamter;
using WpfApp.View.SimpleView;

namespace WpfApp.Dialog
{
    public partial class EditGroupView : winbase
    {
        /// <summary>
        /// Caption labels above each band's width control; SubValue_Changed sets their text to "BW"
        /// or "Q" and shows or hides them.
        /// </summary>
        private List<Label> BW_Q_Lable;
        /// <summary>
        /// Per-band enable boxes: Section_Checked stores ByPass as the inverse of IsChecked, so a
        /// checked box means the band is active.
        /// </summary>
        private List<CheckBoxEx> checkBoxes;
        /// <summary>
        /// All per-band lists are index-aligned. Entry i of every list belongs to band i and
        /// EQFilter[i], and each control's Tag holds that same i for the shared handlers.
        /// </summary>
        private List<Knob> freqKnob;

        private List<Knob> gainKnob;

        /// <summary>
        /// Bound to each filter's QValue field, shown when rad_bw is checked.
        /// </summary>
        private List<Knob> bwKnob;

        /// <summary>
        /// Bound to each filter's Q_Value field, shown when rad_bw is unchecked.
        /// </summary>
        private List<Knob> qValueKnob;

        private List<customTextBox> freqTextBox;

        private List<customTextBox> gainTextBox;

        private List<customTextBox> bwTextBox;

        private List<customTextBox> qValueTextBox;

        /// <summary>
        /// Items come from AddDeviceParameter.typeName; the selected index is turned into a filter
        /// type through AddDeviceParameter.typeVal.
        /// </summary>
        private List<ComboBox> typeCombox;
        private Button CurrBtn;
        private System.Windows.Forms.Timer timerHelp;

        /// <summary>
        /// Member inputs whose Mute and Invert states are summarized by chk_mute and chk_invert.
        /// </summary>
        private List<InputViewData> _InputGroupList;

        public List<InputViewData> InputGroupList
        {
            get { return _InputGroupList; }
            set
            {
                // Each handler is removed before it is added, so reassigning a list that shares
                // members never attaches a handler twice to the same value. InitGroupParameter
                // then runs both summaries at once, so the buttons match the members without
                // waiting for a change.
                _InputGroupList = value;
                if (_InputGroupList != null)
                {
                    foreach (var input in _InputGroupList)
                    {
                        input.Mute.PropertyChanged -= Mute_PropertyChanged1;
                        input.Invert.PropertyChanged -= Invert_PropertyChanged;
                        input.Mute.PropertyChanged += Mute_PropertyChanged1;
                        input.Invert.PropertyChanged += Invert_PropertyChanged;
                    }
                    InitGroupParameter();
                }
            }
        }

        /// <summary>
        /// Both handlers ignore their arguments, so passing nulls just recomputes the mute and
        /// invert summaries from the current list.
        /// </summary>
        private void InitGroupParameter()
        {
            Mute_PropertyChanged1(null, null);
            Invert_PropertyChanged(null, null);
        }

        /// <summary>
        /// Counts the inverted members to pick one of three states. With 4 members: 0 inverted
        /// shows "+" with the unchecked background and clears the group Invert; 4 shows "-" with
        /// the checked background and sets it; 2 shows "+" with the middle background and leaves
        /// the group value untouched. An empty list gives 0 of 0 and lands in the first branch.
        /// </summary>
        private void Invert_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (InputGroupList == null)
            {
                return;
            }

            var count1 = InputGroupList.Count;
            var count2 = 0;

            for (var j = 0; j < InputGroupList.Count; j++) //INPUT个数
                if (InputGroupList[j].Invert.Value)
                    count2++;

            if (count2 == 0)
            {
                chk_invert.Content = "+";
                chk_invert.Background = chk_invert.UnCheckedBackgroud;
                GroupParameter.inputViewData.Invert.Value = false;
            }
            else if (count2 == count1)
            {
                chk_invert.Content = "-";
                chk_invert.Background = chk_invert.CheckedBackgroud;
                GroupParameter.inputViewData.Invert.Value = true;
            }
            else
            {
                chk_invert.Content = "+";
                chk_invert.Background = chk_invert.MidCheckedBackgroud;
            }
        }


        /// <summary>
        /// Same three-way count as the invert summary, applied to Mute. Only the background
        /// changes, and the group Mute value is written only when no member or every member is
        /// muted.
        /// </summary>
        private void Mute_PropertyChanged1(object sender, PropertyChangedEventArgs e)
        {
            if (InputGroupList == null)
            {
                return;
            }
            var count1 = InputGroupList.Count;
            var count2 = 0;
            for (var j = 0; j < InputGroupList.Count; j++) //INPUT个数
                if (InputGroupList[j].Mute.Value)
                    count2++;

            if (count2 == 0)
            {
                chk_mute.Background = chk_mute.UnCheckedBackgroud;
                GroupParameter.inputViewData.Mute.Value = false;
            }
            else if (count2 == count1)
            {
                chk_mute.Background = chk_mute.CheckedBackgroud;
                GroupParameter.inputViewData.Mute.Value = true;
            }
            else
            {
                chk_mute.Background = chk_mute.MidCheckedBackgroud;
            }
        }

        /// <summary>
        /// Starts with a default instance, so the constructor's InitParameter call has an object to
        /// read before any caller assigns one.
        /// </summary>
        private GroupParameter _GroupParameter = new GroupParameter();
        public GroupParameter GroupParameter
        {
            get { return _GroupParameter; }
            set
            {
                // The value is stored even when it is null, but the rebinding runs only for a
                // non-null value.
                _GroupParameter = value;
                if (_GroupParameter != null)
                {
                    InitParameter();
                }
            }
        }

        /// <summary>
        /// The diagram's vertical scale is fixed at ±18 dB with marks every few dB. The control
        /// lists are built before the loop because the loop addresses controls by index. Tags are
        /// assigned before any band handler can run, since those handlers parse Tag to find the
        /// band.
        /// </summary>
        public EditGroupView()
        {
            InitializeComponent();
            dsp_Diagram.VerMarkValues = new float[] { -18, -15, -12, -8, -4, 0, 4, 8, 12, 15, 18 };
            dsp_Diagram.MaxDb = 18;
            dsp_Diagram.MinDb = -18;
            checkBoxes = new List<CheckBoxEx> { chn_bypass1, chn_bypass2, chn_bypass3, chn_bypass4, chn_bypass5, chn_bypass6, chn_bypass7, chn_bypass8 };
            freqKnob = new List<Knob> { Knob_Freq1, Knob_Freq2, Knob_Freq3, Knob_Freq4, Knob_Freq5, Knob_Freq6, Knob_Freq7, Knob_Freq8 };
            gainKnob = new List<Knob> { Knob_Gain1, Knob_Gain2, Knob_Gain3, Knob_Gain4, Knob_Gain5, Knob_Gain6, Knob_Gain7, Knob_Gain8 };
            bwKnob = new List<Knob> { Knob_BW1, Knob_BW2, Knob_BW3, Knob_BW4, Knob_BW5, Knob_BW6, Knob_BW7, Knob_BW8 };
            qValueKnob = new List<Knob> { Knob_Q1, Knob_Q2, Knob_Q3, Knob_Q4, Knob_Q5, Knob_Q6, Knob_Q7, Knob_Q8 };
            freqTextBox = new List<customTextBox> { txt_freq1, txt_freq2, txt_freq3, txt_freq4, txt_freq5, txt_freq6, txt_freq7, txt_freq8 };
            gainTextBox = new List<customTextBox> { txt_gain1, txt_gain2, txt_gain3, txt_gain4, txt_gain5, txt_gain6, txt_gain7, txt_gain8 };
            bwTextBox = new List<customTextBox> { txt_bw1, txt_bw2, txt_bw3, txt_bw4, txt_bw5, txt_bw6, txt_bw7, txt_bw8 };
            qValueTextBox = new List<customTextBox> { txt_q1, txt_q2, txt_q3, txt_q4, txt_q5, txt_q6, txt_q7, txt_q8 };
            typeCombox = new List<ComboBox> { combox_type1, combox_type2, combox_type3, combox_type4, combox_type5, combox_type6, combox_type7, combox_type8 };
            BW_Q_Lable = new List<Label> { lbl_bw_q1, lbl_bw_q2, lbl_bw_q3, lbl_bw_q4, lbl_bw_q5, lbl_bw_q6, lbl_bw_q7, lbl_bw_q8 };

            InitEventHandle();

            // Fixed at eight bands, so the XAML must supply eight controls for each list.
            for (var i = 0; i < 8; i++)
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

                typeCombox[i].ItemsSource = AddDeviceParameter.typeName;

                typeCombox[i].Tag = i;

                freqKnob[i].ValueChanged += Freq_ValueChanged;
                gainKnob[i].ValueChanged += Gain_ValueChanged;
                bwKnob[i].ValueChanged += BW_ValueChanged;
                qValueKnob[i].ValueChanged += Q_Value_ValueChanged;


                // Releasing any knob raises the same EQ_MouseUp callback as releasing the diagram,
                // so a drag is reported once at the end rather than per step.
                freqKnob[i].PreviewMouseLeftButtonUp += Dsp_Diagram_MouseUpSendData;
                gainKnob[i].PreviewMouseLeftButtonUp += Dsp_Diagram_MouseUpSendData;
                bwKnob[i].PreviewMouseLeftButtonUp += Dsp_Diagram_MouseUpSendData;
                qValueKnob[i].PreviewMouseLeftButtonUp += Dsp_Diagram_MouseUpSendData;

                // All four text-box kinds share one handler, which finds the matching knob by
                // checking which list holds the sender.
                freqTextBox[i].ValueChanged += PEQView_ValueChanged;
                gainTextBox[i].ValueChanged += PEQView_ValueChanged;
                bwTextBox[i].ValueChanged += PEQView_ValueChanged;
                qValueTextBox[i].ValueChanged += PEQView_ValueChanged;
                typeCombox[i].SelectionChanged += Type_SelectionChanged;
            }

            // Checked and Unchecked both go to Section_Checked, which reads IsChecked rather than
            // caring which event fired.
            for (var i = 0; i < checkBoxes.Count; i++)
            {
                checkBoxes[i].Tag = i;
                checkBoxes[i].Checked += Section_Checked;
                checkBoxes[i].Unchecked += Section_Checked;
            }
            // Removing before adding leaves at most one language handler from this window attached
            // to SysConfig.LanguageChanged.
            SysConfig.LanguageChanged -= SysConfig_LangugeChanged;
            SysConfig.LanguageChanged += SysConfig_LangugeChanged;
            // Captions are loaded before InitParameter sets check states. Later state changes
            // refresh their own captions in Section_Checked and Chn_allBypass_Checked.
            ChangeLanuage();
            InitParameter();
        }

        private void SysConfig_LangugeChanged(object sender, EventArgs e)
        {
            ChangeLanuage();
        }

        /// <summary>
        /// Each caption is read from a LanguageConfig table indexed by LangCode. The bypass
        /// captions depend on each box's current IsChecked, so this must be rerun or the toggle
        /// handlers must update them whenever the language changes.
        /// </summary>
        public void ChangeLanuage()
        {
            lbl_eq.Content = LanguageConfig.INPEQ[LanguageConfig.LangCode];
            lbl_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            lbl_invert.Content = LanguageConfig.Invert[LanguageConfig.LangCode];
            lbl_delay.Content = LanguageConfig.Delay[LanguageConfig.LangCode];
            lbl_gain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            chn_allBypass.Content = chn_allBypass.IsChecked.Value ? LanguageConfig.AllBypass[LanguageConfig.LangCode] : LanguageConfig.unAllBypass[LanguageConfig.LangCode];

            btn_reset.Content = LanguageConfig.Reset[LanguageConfig.LangCode];
            lbl_freq.Content = LanguageConfig.FreqUnit[LanguageConfig.LangCode];
            lbl_eq_gain.Content = LanguageConfig.GainUnit[LanguageConfig.LangCode];
            rad_bw.Content = LanguageConfig.BWUnit1[LanguageConfig.LangCode];
            rad_Q.Content = LanguageConfig.BWUnit2[LanguageConfig.LangCode];
            for (var i = 0; i < 8; i++)
            {
                checkBoxes[i].Content = checkBoxes[i].IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer, taking the even neighbour on ties (3.5
        /// gives 4, 2.5 gives 2). Setting txt_gain then reaches silder_gain again through
        /// PEQView_ValueChanged, which moves the slider to the rounded value.
        /// </summary>
        private void Silder_gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (GroupParameter == null)
            {
                return;
            }
            GroupParameter.inputViewData.ChanGain.Value = Convert.ToInt32(silder_gain.Value);
            txt_gain.Value = GroupParameter.inputViewData.ChanGain.Value;
        }

        /// <summary>
        /// Shared by Checked and Unchecked; writing Mute also fires Mute_PropertyChanged, which
        /// sets chk_mute to the value it already has.
        /// </summary>
        private void Chk_mute_Checked(object sender, RoutedEventArgs e)
        {
            GroupParameter.inputViewData.Mute.Value = chk_mute.IsChecked.Value;
        }

        /// <summary>
        /// Raised through MainWindow.DialogWindow; brings this dialog to the front.
        /// </summary>
        private void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            if (this == null)
            {
                return;
            }
            Activate();
        }


        private void Btn_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// DragMove works only while the left button is held, which is why it is checked first.
        /// This lets the window be dragged by this border.
        /// </summary>
        private void Border_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Copies the EQ and delay view-data references into CurrInEqViewData and
        /// CurrInDelayViewData, which every band and delay handler reads. That is why these copies
        /// come before InitPeq_parameter and InitDelay_parameter.
        /// </summary>
        private void InitParameter()
        {
            CurrInEqViewData = GroupParameter.INPEQViewData;
            CurrInDelayViewData = GroupParameter.inDelayViewData;

            // Unlike the other bindings, this one is not removed before it is added.
            GroupParameter.inputViewData.Mute.PropertyChanged += Mute_PropertyChanged;

            Title = GroupParameter.GroupName;
            txt_title.Content = LanguageConfig.InputGroup[LanguageConfig.LangCode] + ":" + GroupParameter.GroupName;
            chk_mute.IsChecked = GroupParameter.inputViewData.Mute.Value;

            // Minimum and Maximum are set before Value because a WPF RangeBase clamps Value to its
            // current range, so setting Value first could cut it to the old limits.
            silder_gain.Maximum = GroupParameter.inputViewData.ChanGain.max;
            silder_gain.Minimum = GroupParameter.inputViewData.ChanGain.min;
            silder_gain.Value = GroupParameter.inputViewData.ChanGain.Value;

            txt_gain.MaxValue = GroupParameter.inputViewData.ChanGain.max;
            txt_gain.MinValue = GroupParameter.inputViewData.ChanGain.min;
            txt_gain.Value = GroupParameter.inputViewData.ChanGain.Value;

            InitPeq_parameter();
            InitDelay_parameter();
        }

        /// <summary>
        /// Model-to-control direction for group mute; the resulting Checked or Unchecked event
        /// writes the same value back.
        /// </summary>
        private void Mute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            chk_mute.IsChecked = GroupParameter.inputViewData.Mute.Value;
        }

        /// <summary>
        /// Wires the controls that are not per-band. The per-band controls are wired in the
        /// constructor loop.
        /// </summary>
        private void InitEventHandle()
        {
            sildr_delay.PreviewMouseLeftButtonUp += Silder_delay_gain_PreviewMouseLeftButtonUp;
            sildr_delay.ValueChanged += sildr_delay_ValueChanged;

            chn_allBypass.Checked += Chn_allBypass_Checked;
            chn_allBypass.Unchecked += Chn_allBypass_Checked;

            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            btn_close.PreviewMouseLeftButtonDown += Btn_close_PreviewMouseLeftButtonDown;
            // Removing before adding keeps a single activation handler from this window on
            // MainWindow.DialogWindow.
            MainWindow.DialogWindow -= MainWindow_DialogWindow;
            MainWindow.DialogWindow += MainWindow_DialogWindow;

            chk_mute.Checked += Chk_mute_Checked;
            chk_mute.Unchecked += Chk_mute_Checked;

            chk_invert.Checked += Chk_invert_Checked;
            chk_invert.Unchecked += Chk_invert_Checked;

            silder_gain.ValueChanged += Silder_gain_ValueChanged;
            silder_gain.PreviewMouseLeftButtonUp += Silder_delay_gain_PreviewMouseLeftButtonUp;

            // The delay and gain boxes use the band text-box handler, which falls through to its
            // last two branches for them.
            txt_delay.ValueChanged += PEQView_ValueChanged;
            txt_gain.ValueChanged += PEQView_ValueChanged;

            dsp_Diagram.MouseUpSendData += Dsp_Diagram_MouseUpSendData;

            // Only Checked is handled. Switching between BW and Q mode checks one of the two
            // buttons, and the handler relays out every band from rad_bw's state.
            rad_bw.Checked += Rad_BW_Q_Checked;
            rad_Q.Checked += Rad_BW_Q_Checked;

        }

        /// <summary>
        /// Reruns the per-band layout for each filter. It indexes the eight-entry control lists, so
        /// the filter count must not exceed eight.
        /// </summary>
        private void Rad_BW_Q_Checked(object sender, RoutedEventArgs e)
        {
            for (var i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                SubValue_Changed(i, CurrInEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
        }

        /// <summary>
        /// Shared by the delay and gain sliders. On release it invokes Delay_Gain_MouseUp with null
        /// arguments; the ?. call does nothing when no callback is set.
        /// </summary>
        private void Silder_delay_gain_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GroupParameter.Delay_Gain_MouseUp?.Invoke(null, null);
        }

        /// <summary>
        /// Shared by the diagram and every band knob; invokes EQ_MouseUp with null arguments if it
        /// is set.
        /// </summary>
        private void Dsp_Diagram_MouseUpSendData(object sender, EventArgs e)
        {
            GroupParameter.EQ_MouseUp?.Invoke(null, null);
        }

        private void Chk_invert_Checked(object sender, RoutedEventArgs e)
        {
            GroupParameter.inputViewData.Invert.Value = chk_invert.IsChecked.Value;
        }


        /// <summary>
        /// Enter in txt_gain loads the gain slider from the box. Enter in any other box with this
        /// handler loads the delay slider, with a different last argument to GetSliderValue.
        /// </summary>
        private void Txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var txtbox = (TextBox)sender;
                if (txtbox == txt_gain)
                {
                    AddDeviceParameter.GetSliderValue(silder_gain, txtbox, 1);
                }
                else
                {
                    AddDeviceParameter.GetSliderValue(sildr_delay, txtbox, 2);
                }
            }
        }



        /// <summary>
        /// Returns without changes unless the user confirms. FlattenAll and isInitData are true
        /// only around AddDeviceParameter.InitFilter. ByPassAll is set while isInitData is still
        /// true and before FlattenAll is cleared, and ByPassAll_PropertyChanged then checks
        /// chn_allBypass.
        /// </summary>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var isReset = MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.isResetParamter[LanguageConfig.LangCode], true);
            if (!isReset)
            {
                return;
            }
            CurrInEqViewData.EqParam.FlattenAll.Value = true;
            GroupParameter.isInitData = true;
            AddDeviceParameter.InitFilter(CurrInEqViewData.EqParam.EQFilter);
            CurrInEqViewData.EqParam.ByPassAll.Value = true;
            CurrInEqViewData.EqParam.FlattenAll.Value = false;
            GroupParameter.isInitData = false;
        }

        /// <summary>
        /// Shared by Checked and Unchecked: refreshes the caption, then writes ByPassAll. That
        /// write reaches ByPassAll_PropertyChanged, which sets the box to the state it already has.
        /// </summary>
        private void Chn_allBypass_Checked(object sender, RoutedEventArgs e)
        {
            chn_allBypass.Content = chn_allBypass.IsChecked.Value ? LanguageConfig.AllBypass[LanguageConfig.LangCode] : LanguageConfig.unAllBypass[LanguageConfig.LangCode];
            CurrInEqViewData.EqParam.ByPassAll.Value = chn_allBypass.IsChecked.Value;
        }

        /// <summary>
        /// Convert.ToUInt16 rounds like the gain slider (12.5 gives 12) and throws for values
        /// outside 0 to 65535, so USec's min and max, copied to the slider, must stay in that
        /// range.
        /// </summary>
        private void sildr_delay_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurrInDelayViewData == null)
                return;
            CurrInDelayViewData.DelayParam.USec.Value = Convert.ToUInt16(sildr_delay.Value);
            txt_delay.Value = CurrInDelayViewData.DelayParam.USec.Value;
        }



        /// <summary>
        /// Writing SubType triggers SubType_PropertyChanged, which resets every combo box and
        /// relays out every band, not only this one.
        /// </summary>
        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combox = (ComboBox)sender;
            var i = int.Parse(combox.Tag.ToString());
            CurrInEqViewData.EqParam.EQFilter[i].SubType.Value = AddDeviceParameter.typeVal[combox.SelectedIndex];
        }

        /// <summary>
        /// Text box to control direction: the box's value is moved onto its knob or slider. That
        /// control's ValueChanged handler then stores the rounded value in the model and writes it
        /// back to the box.
        /// </summary>
        void PEQView_ValueChanged(object sender, EventArgs e)
        {
            var txtbox = (customTextBox)sender;
            var i = int.Parse(txtbox.Tag.ToString());
            if (freqTextBox.Contains(txtbox))
            {
                freqKnob[i].Value = txtbox.Value;
            }
            else if (gainTextBox.Contains(txtbox))
            {
                gainKnob[i].Value = txtbox.Value;
            }
            else if (bwTextBox.Contains(txtbox))
            {
                bwKnob[i].Value = txtbox.Value;
            }
            else if (qValueTextBox.Contains(txtbox))
            {
                qValueKnob[i].Value = txtbox.Value;
            }
            else if (txtbox.Equals(txt_delay))
            {
                sildr_delay.Value = txtbox.Value;
            }
            else if (txtbox.Equals(txt_gain))
            {
                silder_gain.Value = txtbox.Value;
            }
        }

        /// <summary>
        /// Convert.ToUInt32 rounds the knob's double to the nearest integer, with ties to even. The
        /// stored value, not the raw knob value, is echoed to the text box.
        /// </summary>
        void Freq_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurrInEqViewData == null)
            {
                return;
            }
            var knob = (Knob)sender;
            var i = int.Parse(knob.Tag.ToString());
            CurrInEqViewData.EqParam.EQFilter[i].Freq.Value = Convert.ToUInt32(knob.Value);
            freqTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Freq.Value;
        }

        void Gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurrInEqViewData == null)
            {
                return;
            }
            var knob = (Knob)sender;
            var i = int.Parse(knob.Tag.ToString());
            CurrInEqViewData.EqParam.EQFilter[i].Gain.Value = Convert.ToInt32(knob.Value);
            gainTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Gain.Value;
        }

        /// <summary>
        /// The BW knob stores into QValue, which is a separate field from the Q_Value used by the Q
        /// knob.
        /// </summary>
        void BW_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurrInEqViewData == null)
            {
                return;
            }
            var knob = (Knob)sender;
            var i = int.Parse(knob.Tag.ToString());
            CurrInEqViewData.EqParam.EQFilter[i].QValue.Value = Convert.ToInt32(knob.Value);
            bwTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].QValue.Value;
        }

        /// <summary>
        /// Q knob to Q_Value, rounded by Convert.ToInt32, then echoed to the Q text box.
        /// </summary>
        void Q_Value_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurrInEqViewData == null)
            {
                return;
            }
            var knob = (Knob)sender;
            var i = int.Parse(knob.Tag.ToString());
            CurrInEqViewData.EqParam.EQFilter[i].Q_Value.Value = Convert.ToInt32(knob.Value);
            qValueTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.Value;
        }


        /// <summary>
        /// The caption is updated before the null check, so the text follows the box even when no
        /// EQ data is bound.
        /// </summary>
        void Section_Checked(object sender, RoutedEventArgs e)
        {
            var rndBtn = (CheckBoxEx)sender;
            rndBtn.Content = rndBtn.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];

            var i = int.Parse(rndBtn.Tag.ToString());

            if (CurrInEqViewData == null)
            {
                return;
            }
            CurrInEqViewData.EqParam.EQFilter[i].ByPass.Value = !rndBtn.IsChecked.Value;
        }

        /// <summary>
        /// 延时值
        /// </summary>
        private InDelayViewData CurrInDelayViewData { get; set; }
        /// <summary>
        /// The change handler is detached while the slider and box are loaded and attached again at
        /// the end. This prevents a doubled handler after repeated binding, and the slider's own
        /// ValueChanged already writes back during loading.
        /// </summary>
        private void InitDelay_parameter()
        {
            if (CurrInDelayViewData == null)
                return;
            CurrInDelayViewData.DelayParam.USec.PropertyChanged -= USec_PropertyChanged;
            sildr_delay.Maximum = CurrInDelayViewData.DelayParam.USec.max;
            sildr_delay.Minimum = CurrInDelayViewData.DelayParam.USec.min;
            sildr_delay.Value = CurrInDelayViewData.DelayParam.USec.Value;

            txt_delay.MaxValue = CurrInDelayViewData.DelayParam.USec.max;
            txt_delay.MinValue = CurrInDelayViewData.DelayParam.USec.min;
            txt_delay.Value = CurrInDelayViewData.DelayParam.USec.Value;

            CurrInDelayViewData.DelayParam.USec.PropertyChanged += USec_PropertyChanged;
        }
        /// <summary>
        /// Model to slider; the slider's ValueChanged then writes USec back and refreshes
        /// txt_delay.
        /// </summary>
        private void USec_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            sildr_delay.Value = CurrInDelayViewData.DelayParam.USec.Value;
        }

        /// <summary>
        /// 均衡器参数
        /// </summary>
        private INPEQViewData CurrInEqViewData { get; set; }
        /// <summary>
        /// Points the diagram at the same EqParam object the knobs edit. For each band it detaches
        /// the model handlers, loads the bounds and values into the knobs and boxes, and then
        /// reattaches the handlers. Loading a knob fires its ValueChanged, which writes the rounded
        /// value back to the model. Because the handlers are detached, those writes do not rerun
        /// the refresh-all handlers for every band.
        /// </summary>
        private void InitPeq_parameter()
        {
            if (CurrInEqViewData == null)
            {
                return;
            }
            dsp_Diagram.PeqParam = CurrInEqViewData.EqParam;
            chn_allBypass.IsChecked = CurrInEqViewData.EqParam.ByPassAll.Value;
            CurrInEqViewData.EqParam.ByPassAll.PropertyChanged -= ByPassAll_PropertyChanged;
            CurrInEqViewData.EqParam.ByPassAll.PropertyChanged += ByPassAll_PropertyChanged;

            for (var i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                CurrInEqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged -= Bypass_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Freq.PropertyChanged -= Freq_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Gain.PropertyChanged -= Gain_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].QValue.PropertyChanged -= QValue_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].SubType.PropertyChanged -= SubType_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Q_Value.PropertyChanged -= Q_Value_PropertyChanged;

                checkBoxes[i].IsChecked = !CurrInEqViewData.EqParam.EQFilter[i].ByPass.Value;

                freqKnob[i].Maximum = CurrInEqViewData.EqParam.EQFilter[i].Freq.max;
                freqKnob[i].Minimum = CurrInEqViewData.EqParam.EQFilter[i].Freq.min;
                freqKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Freq.Value;

                freqTextBox[i].MaxValue = CurrInEqViewData.EqParam.EQFilter[i].Freq.max;
                freqTextBox[i].MinValue = CurrInEqViewData.EqParam.EQFilter[i].Freq.min;
                freqTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Freq.Value;

                gainKnob[i].Maximum = CurrInEqViewData.EqParam.EQFilter[i].Gain.max;
                gainKnob[i].Minimum = CurrInEqViewData.EqParam.EQFilter[i].Gain.min;
                gainKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Gain.Value;

                gainTextBox[i].MaxValue = CurrInEqViewData.EqParam.EQFilter[i].Gain.max;
                gainTextBox[i].MinValue = CurrInEqViewData.EqParam.EQFilter[i].Gain.min;
                gainTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Gain.Value;


                bwKnob[i].Maximum = CurrInEqViewData.EqParam.EQFilter[i].QValue.max;
                bwKnob[i].Minimum = CurrInEqViewData.EqParam.EQFilter[i].QValue.min;
                bwKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].QValue.Value;

                bwTextBox[i].MaxValue = CurrInEqViewData.EqParam.EQFilter[i].QValue.max;
                bwTextBox[i].MinValue = CurrInEqViewData.EqParam.EQFilter[i].QValue.min;
                bwTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].QValue.Value;


                qValueKnob[i].Maximum = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.max;
                qValueKnob[i].Minimum = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.min;
                qValueKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.Value;

                qValueTextBox[i].MaxValue = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.max;
                qValueTextBox[i].MinValue = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.min;
                qValueTextBox[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.Value;

                // The filter type is matched by its string form to find the combo index; this also
                // fires Type_SelectionChanged, which writes SubType while its handler is still
                // detached.
                typeCombox[i].SelectedIndex = AddDeviceParameter.GetFilterTypeIndex(CurrInEqViewData.EqParam.EQFilter[i].SubType.Value.ToString());

                CurrInEqViewData.EqParam.EQFilter[i].Freq.PropertyChanged += Freq_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Gain.PropertyChanged += Gain_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].QValue.PropertyChanged += QValue_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].SubType.PropertyChanged += SubType_PropertyChanged;
                CurrInEqViewData.EqParam.EQFilter[i].Q_Value.PropertyChanged += Q_Value_PropertyChanged;

                CurrInEqViewData.EqParam.EQFilter[i].ByPass.PropertyChanged += Bypass_PropertyChanged;


                // Runs last, once the type is final, so the band's visible controls match it.
                SubValue_Changed(i, CurrInEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
        }

        /// <summary>
        /// Model to box. The resulting Checked or Unchecked event updates the all-bypass caption
        /// and writes the same value back.
        /// </summary>
        private void ByPassAll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            chn_allBypass.IsChecked = CurrInEqViewData.EqParam.ByPassAll.Value;
        }



        /// <summary>
        /// Any band's change refreshes all the Q knobs from the model, so the sender is not needed.
        /// Each knob set fires Q_Value_ValueChanged, which stores the value back.
        /// </summary>
        private void Q_Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (var i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                qValueKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Q_Value.Value;
            }
        }

        /// <summary>
        /// Realigns every combo box and band layout with the model; a selection change here writes
        /// the same SubType back through Type_SelectionChanged.
        /// </summary>
        private void SubType_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (var i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                typeCombox[i].SelectedIndex = AddDeviceParameter.GetFilterTypeIndex(CurrInEqViewData.EqParam.EQFilter[i].SubType.Value.ToString());
                SubValue_Changed(i, CurrInEqViewData.EqParam.EQFilter[i].SubType.Value);
            }
        }

        /// <summary>
        /// Refreshes every BW knob from QValue, whichever band changed.
        /// </summary>
        private void QValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (var i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                bwKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].QValue.Value;
            }
        }

        /// <summary>
        /// Refreshes every gain knob from Gain, whichever band changed.
        /// </summary>
        private void Gain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (var i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                gainKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Gain.Value;
            }
        }

        /// <summary>
        /// Refreshes every frequency knob from Freq, whichever band changed.
        /// </summary>
        private void Freq_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (var i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                freqKnob[i].Value = CurrInEqViewData.EqParam.EQFilter[i].Freq.Value;
            }
        }

        /// <summary>
        /// Checks each box that is not bypassed, matching the inverse mapping used in
        /// Section_Checked.
        /// </summary>
        private void Bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (var i = 0; i < CurrInEqViewData.EqParam.EQFilter.Count; i++)
            {
                checkBoxes[i].IsChecked = !CurrInEqViewData.EqParam.EQFilter[i].ByPass.Value;
            }
        }



        /// <summary>
        /// Chooses which of band i's controls are visible from its filter type and the BW/Q mode in
        /// rad_bw. Types without a case leave the current visibility unchanged. For example, with
        /// rad_bw checked, a PEQRbj band shows only frequency and gain, because its Q knob and
        /// label are shown only in Q mode.
        /// </summary>
        private void SubValue_Changed(int i, EqFilterType subtype)
        {
            //均衡器类型:  0=PEQ(Bell)  1=LPF  2=HPF  3=LSEQ(低搁架)  4=HSEQ(高搁架)  5=LPFRbj(5阶无极性IIR低通滤波)   6=LowShelfRbj(5阶无极性IIR低搁架滤波)  7=HighShelfRbj (5阶无极性IIR高搁架滤波)  8=HPFRbj(5阶无极性IIR高通滤波)  9=BPFRbj(3阶无极性IIR带通滤波)   10=NOTCHRbj(3阶无极性IIR陷波滤波)  11=PEQRbj(普通peak)
            switch (subtype)
            {
                // The only type offering a width control in both modes: the BW pair is shown when
                // rad_bw is checked, otherwise the Q pair, and the label names whichever is shown.
                case EqFilterType.Bell:     // Bell(PEQ 峰值)    
                    freqKnob[i].Visibility = Visibility.Visible;
                    freqTextBox[i].Visibility = Visibility.Visible;
                    gainKnob[i].Visibility = Visibility.Visible;
                    gainTextBox[i].Visibility = Visibility.Visible;
                    bwKnob[i].Visibility = rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    bwTextBox[i].Visibility = rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    BW_Q_Lable[i].Visibility = Visibility.Visible;
                    BW_Q_Lable[i].Content = rad_bw.IsChecked.Value ? "BW" : "Q";
                    qValueKnob[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    qValueTextBox[i].Visibility = !rad_bw.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                    break;
                // Frequency and gain only; both width controls and the label are hidden in either
                // mode.
                case EqFilterType.LPF:      // LPF(低通)                 
                case EqFilterType.HPF:      // HPF(高通)                   
                case EqFilterType.LSEQ:     // LSEQ(低搁架)          
                case EqFilterType.HSEQ:     //  HSEQ(高搁架)    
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
                // Frequency only; gain and both width controls are hidden.
                case EqFilterType.LPFRbj:
                case EqFilterType.HPFRbj:   //无极性
                case EqFilterType.BPFRbj:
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
                // Frequency plus Q, and Q only in Q mode; gain is hidden and the BW pair is never
                // shown.
                case EqFilterType.LowShelfRbj:
                case EqFilterType.HighShelfRbj: //HighShelf 5阶无极性高搁架滤波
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
                // Frequency and gain, plus the Q pair and label in Q mode; the BW pair is never
                // shown.
                case EqFilterType.NOTCHRbj:
                case EqFilterType.PEQRbj:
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
            }
        }

    }
}
