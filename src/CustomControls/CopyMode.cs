/*
 * A copy-settings panel where the user picks one source channel, one or more target channels, and
 * which audio parameters to copy. Check-box events keep a shared CopyParameter up to date: channel
 * choices are written as they change, and the parameter flags are read from the boxes only when OK
 * is pressed. OK checks that a source channel, at least one target and at least one parameter are
 * chosen, then raises EventHandler_CopyParameter with that object as sender. Cancel raises the
 * same event with a null sender. Both paths then clear every box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Configuration;
using WpfApp.HelpParamter;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// CopyMode.xaml 的交互逻辑
    /// </summary>
    public partial class CopyMode : UserControl
    {
        /// <summary>
        /// The source-channel radio buttons. Each one's position in this list becomes its Tag, and
        /// that Tag is the value stored in copyParameter.CopyChnIndex.
        /// </summary>
        private List<RadioButton> FromChnns;
        /// <summary>
        /// The target-channel boxes, kept in the same order as FromChnns, so index i in both lists
        /// refers to the same channel and to PasteChnList[i].
        /// </summary>
        private List<CheckBox> ToChnns;
        /// <summary>
        /// One "select all" box per parameter group. ChkAll_Checked matches the sending box by Name
        /// to find which group list to set.
        /// </summary>
        private List<CheckBox> allCheckboxs;
        private List<CheckBox> inputCheckboxs;
        private List<CheckBox> inEqCheckboxs;
        private List<CheckBox> inCompCheckboxs;
        private List<CheckBox> xoverCheckboxs;
        private List<CheckBox> outEqCheckbox;
        private List<CheckBox> rmsCheckboxs;
        private List<CheckBox> peakCheckboxs;
        private List<CheckBox> outputCheckboxs;
        private List<CheckBox> deqCheckboxs;
        private List<CheckBox> xoverLmtCheckboxs;
        /// <summary>
        /// Raised by OK with the filled CopyParameter as sender, and by Cancel with a null sender.
        /// Subscribers tell the two cases apart by the sender and should read the object during the
        /// call, because the panel resets it right after.
        /// </summary>
        public event EventHandler EventHandler_CopyParameter;
        /// <summary>
        /// The state this panel shares with its subscribers. Channel choices are written live by
        /// the channel handlers, and ParamterList is filled by SetParameter when OK is pressed.
        /// </summary>
        private CopyParameter copyParameter = new CopyParameter();
        public CopyMode()
        {
            InitializeComponent();
            // FromChnns and ToChnns must have the same length, because the loop below uses
            // FromChnns.Count to index both lists.
            FromChnns = new List<RadioButton> { From_chn1, From_chn2, From_chn3, From_chn4 };
            ToChnns = new List<CheckBox> { To_chn1, To_chn2, To_chn3, To_chn4 };
            allCheckboxs = new List<CheckBox>() { chk_inAll, chk_compAll, chk_EQAll, chk_in_eqAll, chk_outAll, chk_peakAll, chk_rmsAll, chk_xoverAll, chk_deqAll,chk_xoverLimtAll};
            inputCheckboxs = new List<CheckBox>() { chk_in_mute, chk_in_invert, chk_in_gain, chk_in_delay };
            inEqCheckboxs = new List<CheckBox>() { chk_in_eqBypass, chk_in_eqBw, chk_in_eqFreq, chk_in_eqGain, chk_in_eqType };
            inCompCheckboxs = new List<CheckBox>() { chk_in_compAttack, chk_in_compBypas, chk_in_compRatio, chk_in_compRelease, chk_in_compThreshold };
            xoverCheckboxs = new List<CheckBox>() { chk_out_xoverHFreq, chk_out_xoverHTypeRaito, chk_out_xoverLFreq, chk_out_xoverLTypeRaito,chk_out_xoverBypass };
            outEqCheckbox = new List<CheckBox>() { chk_out_eqBw, chk_out_eqBypass, chk_out_eqFreq, chk_out_eqGain, chk_out_eqType };
            rmsCheckboxs = new List<CheckBox>() { chk_out_RMSLim_Attack, chk_out_RMSLim_Release, chk_out_RMSLim_Threshold,chk_out_RMSLim_Bypass };
            peakCheckboxs = new List<CheckBox>() { chk_out_peakLim_Decay, chk_out_peakLim_Threshold, chk_out_peakLim_Bypass };
            outputCheckboxs = new List<CheckBox>() { chk_out_mute,chk_out_invert,chk_out_delay,chk_out_gain,chk_out_Fir };
            deqCheckboxs = new List<CheckBox>() { chk_deq_thres, chk_deq_eq, chk_deq_section };
            xoverLmtCheckboxs = new List<CheckBox>() { chk_link, chk_low, chk_mid, chk_high, chk_xover_mixer };
            // Every individual option box calls Chk_Checked, so any earlier validation message is
            // hidden once the user starts choosing options again.
            foreach (CheckBox item in xoverLmtCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in deqCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in inputCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in inEqCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in inCompCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in xoverCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in outEqCheckbox)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in rmsCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in peakCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            foreach (CheckBox item in outputCheckboxs)
            {
                item.Checked += Chk_Checked;
                item.Unloaded += Chk_Checked;
            }
            // The group toggles react to both Checked and Unchecked so that clearing a toggle also
            // clears its whole group.
            foreach (CheckBox item in allCheckboxs)
            {
                item.Checked += ChkAll_Checked;
                item.Unchecked += ChkAll_Checked;
            }

            for (int i = 0; i < FromChnns.Count; i++)
            {
                // The Tag holds the channel index that the handlers recover with
                // int.Parse(Tag.ToString()). For example, the third button gets Tag 2 and maps to
                // CopyChnIndex 2 and PasteChnList[2].
                FromChnns[i].Tag = i;
                FromChnns[i].Checked += FromChnn_Checked;
                FromChnns[i].Unchecked += FromChnn_Checked;
                ToChnns[i].Tag = i;
                ToChnns[i].Checked += ToChnn_Checked;
                ToChnns[i].Unchecked += ToChnn_Checked;
            }
            // The buttons act on PreviewMouseLeftButtonDown rather than Click, so they respond as
            // soon as the left mouse button is pressed.
            btn_cancel.PreviewMouseLeftButtonDown += Btn_cancel_PreviewMouseLeftButtonDown;
            btn_ok.PreviewMouseLeftButtonDown += Btn_ok_PreviewMouseLeftButtonDown;
        }
        /// <summary>
        /// 语言变化
        /// </summary>
        public void ChangeLanguage()
        {
            // Every caption is looked up by LanguageConfig.LangCode in a per-language string
            // table. This method must be called again whenever the language changes, because the
            // captions are not bound.
            lbl_tip.Content = LanguageConfig.CopySet[LanguageConfig.LangCode];
            lbl_copyChnn.Content = LanguageConfig.CopyChnn[LanguageConfig.LangCode];
            lbl_pasteChnn.Content = LanguageConfig.PasteChnn[LanguageConfig.LangCode];
            lbl_input.Content = LanguageConfig.Input[LanguageConfig.LangCode];
            chk_in_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            chk_in_gain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            chk_in_invert.Content = LanguageConfig.Polarity[LanguageConfig.LangCode];
            chk_in_delay.Content = LanguageConfig.Delay[LanguageConfig.LangCode];
            lbl_in_eq.Content = LanguageConfig.INPEQ[LanguageConfig.LangCode];
            chk_in_eqBypass.Content = LanguageConfig.Bypass2[LanguageConfig.LangCode];
            chk_in_eqFreq.Content = LanguageConfig.Freq[LanguageConfig.LangCode];
            chk_in_eqGain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            chk_in_eqBw.Content = LanguageConfig.BW[LanguageConfig.LangCode];
            chk_in_eqType.Content = LanguageConfig.Type[LanguageConfig.LangCode];
            lbl_comp.Content = LanguageConfig.COMP[LanguageConfig.LangCode];
            chk_in_compBypas.Content = LanguageConfig.Bypass2[LanguageConfig.LangCode];
            chk_in_compThreshold.Content = LanguageConfig.Threshold[LanguageConfig.LangCode];
            chk_in_compRatio.Content = LanguageConfig.Ratio[LanguageConfig.LangCode];
            chk_in_compAttack.Content = LanguageConfig.Attack[LanguageConfig.LangCode];
            chk_in_compRelease.Content = LanguageConfig.Release[LanguageConfig.LangCode];
            lbl_out.Content = LanguageConfig.Output[LanguageConfig.LangCode];
            chk_out_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            chk_out_gain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            chk_out_invert.Content = LanguageConfig.Polarity[LanguageConfig.LangCode];
            chk_out_delay.Content = LanguageConfig.Delay[LanguageConfig.LangCode];
            chk_out_Fir.Content = LanguageConfig.FirBypass[LanguageConfig.LangCode];
            lbl_out_eq.Content = LanguageConfig.OUTPEQ[LanguageConfig.LangCode];
            chk_out_eqBypass.Content = LanguageConfig.Bypass2[LanguageConfig.LangCode];
            chk_out_eqFreq.Content = LanguageConfig.Freq[LanguageConfig.LangCode];
            chk_out_eqGain.Content = LanguageConfig.Gain[LanguageConfig.LangCode];
            chk_out_eqBw.Content = LanguageConfig.BW[LanguageConfig.LangCode];
            chk_out_eqType.Content = LanguageConfig.Type[LanguageConfig.LangCode];
            lbl_xover.Content = LanguageConfig.Xover[LanguageConfig.LangCode];
            chk_out_xoverHFreq.Content = LanguageConfig.Hfreq[LanguageConfig.LangCode];
            // The crossover type boxes show two joined strings, such as "<type>/<slope>", since
            // each box covers both the filter type and its slope.
            chk_out_xoverHTypeRaito.Content = LanguageConfig.HType[LanguageConfig.LangCode] + "/" + LanguageConfig.Slope[LanguageConfig.LangCode];
            chk_out_xoverLFreq.Content = LanguageConfig.Lfreq[LanguageConfig.LangCode];
            chk_out_xoverLTypeRaito.Content = LanguageConfig.LType[LanguageConfig.LangCode] + "/" + LanguageConfig.Slope[LanguageConfig.LangCode];
            lbl_peak_lim.Content = LanguageConfig.PEAKLimiter[LanguageConfig.LangCode];
            chk_out_peakLim_Threshold.Content = LanguageConfig.Threshold[LanguageConfig.LangCode];
            // The peak limiter's decay option reuses the Release caption.
            chk_out_peakLim_Decay.Content = LanguageConfig.Release[LanguageConfig.LangCode];
            chk_out_peakLim_Bypass.Content = LanguageConfig.Bypass2[LanguageConfig.LangCode];
            chk_out_RMSLim_Bypass.Content = LanguageConfig.Bypass2[LanguageConfig.LangCode];
            lbl_rms_lim.Content = LanguageConfig.RMSLimiter[LanguageConfig.LangCode];
            chk_out_RMSLim_Threshold.Content = LanguageConfig.Threshold[LanguageConfig.LangCode];
            chk_out_RMSLim_Attack.Content = LanguageConfig.Attack[LanguageConfig.LangCode];
            chk_out_RMSLim_Release.Content = LanguageConfig.Release[LanguageConfig.LangCode];
            chk_xover_mixer.Content = LanguageConfig.XoverMixer[LanguageConfig.LangCode];
            btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];
            // Every group toggle gets the same "All" caption.
            foreach (CheckBox item in allCheckboxs)
            {
                item.Content = LanguageConfig.All[LanguageConfig.LangCode];
            }
            chk_deq_eq.Content = LanguageConfig.DEQParamer[LanguageConfig.LangCode];
            chk_deq_section.Content = LanguageConfig.Section[LanguageConfig.LangCode];
            chk_low.Content = LanguageConfig.LowFreq[LanguageConfig.LangCode];
            chk_mid.Content = LanguageConfig.MidFreq[LanguageConfig.LangCode];
            chk_high.Content = LanguageConfig.HighFreq[LanguageConfig.LangCode];
            lbl_deq.Content = LanguageConfig.dynamicEq[LanguageConfig.LangCode];
            lbl_xover_lim.Content = LanguageConfig.xoverLimiter[LanguageConfig.LangCode];
            chk_out_xoverBypass.Content = LanguageConfig.Bypass2[LanguageConfig.LangCode];
        }

        /// <summary>
        /// 复选框选中
        /// </summary>
        private void Chk_Checked(object sender, RoutedEventArgs e)
        {
            // Only hides the validation message. It does not touch copyParameter, because
            // parameter flags are read later, in SetParameter.
            lbl_error_tip.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 全选复选框选中
        /// </summary>
        private void ChkAll_Checked(object sender, RoutedEventArgs e)
        {
            // The sender is matched by Name against each group toggle. A box whose name matches
            // none of them falls through without changing anything.
            CheckBox currentBox = sender as CheckBox;
            if (currentBox.Name.Equals(chk_inAll.Name))
            {
                foreach (CheckBox item in inputCheckboxs)
                {
                    // Copying the toggle's IsChecked into each member raises that member's own
                    // Checked event when it changes, which also hides the error tip through
                    // Chk_Checked.
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_in_eqAll.Name))
            {
                foreach (CheckBox item in inEqCheckboxs)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_compAll.Name))
            {
                foreach (CheckBox item in inCompCheckboxs)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_xoverAll.Name))
            {
                foreach (CheckBox item in xoverCheckboxs)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_EQAll.Name))
            {
                foreach (CheckBox item in outEqCheckbox)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_rmsAll.Name))
            {
                foreach (CheckBox item in rmsCheckboxs)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_peakAll.Name))
            {
                foreach (CheckBox item in peakCheckboxs)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_outAll.Name))
            {
                foreach (CheckBox item in outputCheckboxs)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_deqAll.Name))
            {
                foreach (CheckBox item in deqCheckboxs)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
            else if (currentBox.Name.Equals(chk_xoverLimtAll.Name))
            {
                foreach (CheckBox item in xoverLmtCheckboxs)
                {
                    item.IsChecked = currentBox.IsChecked;
                }
            }
        }

        /// <summary>
        /// 粘贴通道选中
        /// </summary>
        private void ToChnn_Checked(object sender, RoutedEventArgs e)
        {
            // Handles both checking and unchecking of a target channel, so PasteChnList always
            // mirrors the boxes. This includes changes made in code by FromChnn_Checked and
            // ResetAllParamter.
            lbl_error_tip.Visibility = Visibility.Collapsed;
            CheckBox currentBox = sender as CheckBox;
            int index = int.Parse(currentBox.Tag.ToString());
            // This relies on IsChecked not being null, so the target boxes must not be in the
            // indeterminate three-state value.
            copyParameter.PasteChnList[index] = currentBox.IsChecked.Value;
        }

        /// <summary>
        /// 复制通道选中
        /// </summary>
        private void FromChnn_Checked(object sender, RoutedEventArgs e)
        {
            // Runs for both the newly selected radio button (IsChecked true) and the one being
            // deselected (IsChecked false).
            lbl_error_tip.Visibility = Visibility.Collapsed;
            RadioButton currentBox = sender as RadioButton;
            int index = int.Parse(currentBox.Tag.ToString());
            if (currentBox.IsChecked.Value)
            {
                // Only selection updates CopyChnIndex. Deselection leaves it alone, so the next
                // selected button or ResetAllParamter supplies the new value.
                copyParameter.CopyChnIndex = index;
                // Unchecks the matching target box, since a channel cannot paste onto itself. That
                // uncheck raises ToChnn_Checked, which clears PasteChnList[index].
                ToChnns[index].IsChecked = !currentBox.IsChecked;
            }
            // Disables the matching target box while its channel is the source, and enables it
            // again on deselection. For example, choosing channel 2 and then channel 3 first
            // disables To_chn2, then re-enables To_chn2 and disables To_chn3.
            ToChnns[index].IsEnabled = !currentBox.IsChecked.Value;
        }

        /// <summary>
        /// //设置参数
        /// </summary>
        private void SetParameter()
        {
            // Each box's state is written under its LinkParamterTye key, so every key used here
            // ends up with an explicit true or false. Keys not listed here keep whatever value
            // ParamterList already holds. .Value requires each box to be fully checked or
            // unchecked, not indeterminate.
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InputMute] = chk_in_mute.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InputGain] = chk_in_gain.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InputInvert] = chk_in_invert.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InDelay] = chk_in_delay.IsChecked.Value;

            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InEQBand] = chk_in_eqBw.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InEQBypass] = chk_in_eqBypass.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InEQFreq] = chk_in_eqFreq.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InEQGain] = chk_in_eqGain.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.InEQtype] = chk_in_eqType.IsChecked.Value;

            copyParameter.ParamterList[CopyParameter.LinkParamterTye.CompAttack] = chk_in_compAttack.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.CompBypass] = chk_in_compBypas.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.CompRatio] = chk_in_compRatio.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.CompRelease] = chk_in_compRelease.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.CompThreshold] = chk_in_compThreshold.IsChecked.Value;

            // The crossover bypass flag is set at the end, together with the crossover-limiter
            // group, not in this block.
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverHfreq] = chk_out_xoverHFreq.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverHTypeSlope] = chk_out_xoverHTypeRaito.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLfreq] = chk_out_xoverLFreq.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLTypeSlope] = chk_out_xoverLTypeRaito.IsChecked.Value;

            copyParameter.ParamterList[CopyParameter.LinkParamterTye.EQBand] = chk_out_eqBw.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.EQBypass] = chk_out_eqBypass.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.EQFreq] = chk_out_eqFreq.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.EQGain] = chk_out_eqGain.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.EQtype] = chk_out_eqType.IsChecked.Value;

            copyParameter.ParamterList[CopyParameter.LinkParamterTye.PeakLimiterDecay] = chk_out_peakLim_Decay.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.PeakLimiterThres] = chk_out_peakLim_Threshold.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.PeakLimiterBypass] = chk_out_peakLim_Bypass.IsChecked.Value;

            copyParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterAttack] = chk_out_RMSLim_Attack.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterRelease] = chk_out_RMSLim_Release.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterThres] = chk_out_RMSLim_Threshold.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.RMSLimiterBypass] = chk_out_RMSLim_Bypass.IsChecked.Value;

            copyParameter.ParamterList[CopyParameter.LinkParamterTye.OutputMute] = chk_out_mute.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.OutDelay] = chk_out_delay.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.OutputGain] = chk_out_gain.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.OutputInvert] = chk_out_invert.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.FirBypass] = chk_out_Fir.IsChecked.Value;

            // The dynamic-EQ boxes map to DEQLimt, DEQParamer and DEQFormat. This matches the
            // captions set in ChangeLanguage, where chk_deq_section shows the Section text.
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.DEQLimt] = chk_deq_thres.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.DEQParamer] = chk_deq_eq.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.DEQFormat] = chk_deq_section.IsChecked.Value;

            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLink] = chk_link.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLimtLow] = chk_low.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLimtMid] = chk_mid.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverLimtHigh] = chk_high.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverMixer] = chk_xover_mixer.IsChecked.Value;
            copyParameter.ParamterList[CopyParameter.LinkParamterTye.XoverBypass] = chk_out_xoverBypass.IsChecked.Value;
        }

        /// <summary>
        /// 确定按钮按下
        /// </summary>
        private void Btn_ok_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The flags are copied from the boxes before validation, because the third check below
            // reads ParamterList rather than the boxes.
            SetParameter();

            // A negative CopyChnIndex means no source is selected. ResetAllParamter sets it to -1
            // after each OK or Cancel.
            if (copyParameter.CopyChnIndex < 0)
            {
                lbl_error_tip.Content = LanguageConfig.uncheck_copy_chnn[LanguageConfig.LangCode];
                lbl_error_tip.Visibility = Visibility.Visible;
                return;
            }

            // The first target channel set to true ends the scan. If every entry is false, the
            // user sees the "no paste channel" message instead.
            bool isContainTrueChnn = false;
            for (int i = 0; i < copyParameter.PasteChnList.Length; i++)
            {
                if (copyParameter.PasteChnList[i])
                {
                    isContainTrueChnn = true;
                    break;
                }
            }
            if (!isContainTrueChnn)
            {
                lbl_error_tip.Content = LanguageConfig.uncheck_paste_chnn[LanguageConfig.LangCode];
                lbl_error_tip.Visibility = Visibility.Visible;
                return;
            }
            bool isContainTrueParamter = false;
            // The same early-exit scan is applied to the parameter flags, so at least one
            // parameter must be chosen before the copy can proceed.
            foreach (bool item in copyParameter.ParamterList.Values)
            {
                if (item)
                {
                    isContainTrueParamter = item;
                    break;
                }
            }
            if (!isContainTrueParamter)
            {
                lbl_error_tip.Content = LanguageConfig.uncheck_copy_param[LanguageConfig.LangCode];
                lbl_error_tip.Visibility = Visibility.Visible;
                return;
            }
            // On success, the shared CopyParameter object is passed as the sender and the event
            // args are null.
            EventHandler_CopyParameter?.Invoke(copyParameter, null);
            // The reset happens after the event returns, so subscribers see the full selection
            // during the call. ResetAllParamter then sets CopyChnIndex to -1, and its unchecks
            // raise ToChnn_Checked for each checked target box, setting that channel's
            // PasteChnList entry to false.
            ResetAllParamter();
        }

        /// <summary>
        /// 取消按钮按下
        /// </summary>
        private void Btn_cancel_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Cancel skips all validation. It clears the error tip and signals closing by raising
            // the event with a null sender.
            lbl_error_tip.Visibility = Visibility.Collapsed;
            EventHandler_CopyParameter?.Invoke(null, null);
            ResetAllParamter();
        }
        /// <summary>
        /// 重置所有的复选框
        /// </summary>
        private void ResetAllParamter()
        {
            // The group toggles are cleared first. Unchecking a toggle that was on raises
            // ChkAll_Checked, which already clears its group, but a toggle that was already off
            // raises nothing. The group loops below are therefore still needed for boxes that were
            // checked one at a time.
            foreach (CheckBox item in allCheckboxs)
            {
                item.IsChecked = false;
            }
            // Unchecking the selected source radio runs FromChnn_Checked, which re-enables its
            // target box. It does not reset the index, which is why CopyChnIndex is set to -1
            // explicitly afterwards.
            foreach (RadioButton item in FromChnns)
            {
                item.IsChecked = false;
            }
            copyParameter.CopyChnIndex = -1;
            // Unchecking each target box raises ToChnn_Checked for the ones that were checked,
            // which sets their PasteChnList entries to false.
            foreach (CheckBox item in ToChnns)
            {
                item.IsChecked = false;
            }
            // ParamterList is not cleared here. It is fully rewritten by SetParameter on the next
            // OK, so clearing the boxes is enough.
            foreach (CheckBox item in inputCheckboxs)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in inEqCheckboxs)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in inCompCheckboxs)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in xoverCheckboxs)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in outEqCheckbox)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in rmsCheckboxs)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in peakCheckboxs)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in outputCheckboxs)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in deqCheckboxs)
            {
                item.IsChecked = false;
            }
            foreach (CheckBox item in xoverLmtCheckboxs)
            {
                item.IsChecked = false;
            }
        }

       
    }
}
