/*
 * Edits one device's four crossover output channels. For each channel it holds high and low corner
 * filters, delay, peak and RMS limiters and FIR settings, and it shows the selected channel's
 * record on sliders, text boxes, combo boxes and a response diagram. User edits are written back
 * into that record, and the record's change notifications push values back to the controls. When
 * two or more outputs are linked, changes go out through LinkParameter's event, whose handler
 * pastes the edited record into every linked channel. A second panel imports FIR coefficients from
 * text, previews them, packs them into a download payload and rebuilds coefficient files that
 * arrive from the device in chunks. XoverViewDatas must be assigned before channel switching does
 * anything, and IP must be set before GroupParameter subscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Tiger.bas.Core;
using Tiger.bas.NetData;
using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.Dialog;
using WpfApp.Dspdiagram;
using WpfApp.HelpParamter;
using WpfApp.Log;
using static WpfApp.NetData.Protocal;
using static WpfApp.HelpParamter.AddDeviceParameter;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// XoverView.xaml 的交互逻辑
    /// </summary>
    public partial class XoverView : BaseView
    {
        /// <summary>
        /// Sample rate handed to the response diagram each time XOVERParam_Changed redraws it;
        /// being static, one value is shared by every instance of this view.
        /// </summary>
        public static int xover_sample_rate = 48000;

        /// <summary>
        /// Step-up buttons; SetSubValue decides the step direction by whether the pressed button is
        /// in this list, so a new step-up button must be added here and in SetSubValue's branches.
        /// </summary>
        List<Button> AddSubBtn;
        /// <summary>
        /// Step-down buttons; anything not found in AddSubBtn is treated as a step-down button by
        /// SetSubValue.
        /// </summary>
        List<Button> DelSubBtn;
        /// <summary>
        /// Four per-channel latency-link check boxes; each Tag holds its channel index, which
        /// LatencyBypass_Checked reads back.
        /// </summary>
        List<CheckBox> latencyList;
        /// <summary>
        /// Press-and-hold repeat timer for the step buttons; each tick applies one more step to
        /// CurrSubBtn.
        /// </summary>
        System.Windows.Forms.Timer timerHelp;
        /// <summary>
        /// Step button currently held down, or null when none is; TimerHelp_Tick does nothing while
        /// it is null.
        /// </summary>
        Button CurrSubBtn;
        /// <summary>
        /// Masked tick count of the last slider drag value written to the model; shared by all
        /// sliders and updated only by TickCountOut.
        /// </summary>
        public int _tickCount;
        GroupParameter _GroupParameter;
        List<RadioButton> radioButtons;
        /// <summary>
        /// Selected channel, 0 to 3; it indexes XoverViewDatas, FirFileNameList, FirFileTapsList,
        /// the link flags and the group flags.
        /// </summary>
        int Chnindex = 0;
        /// <summary>
        /// True only while SetCombox assigns combo-box indexes, so the selection handlers skip
        /// writing those programmatic changes back into the model.
        /// </summary>
        bool _settingCombox;
        XoverViewData currxoverViewData;
        /// <summary>
        /// Raised with the rebuilt FIR payload as sender once every chunk of an incoming
        /// coefficient file has been copied.
        /// </summary>
        public event System.EventHandler GetFirFile;
        /// <summary>
        /// Raised with the serialised FIR command bytes as sender when coefficients are downloaded
        /// to the device.
        /// </summary>
        public event System.EventHandler DownLoadXoverFir;
        /// <summary>
        /// Raised with the selected channel index, boxed as sender, to request that channel's
        /// coefficients from the device.
        /// </summary>
        public event System.EventHandler UploadFirData;

        public event System.EventHandler DownLoadChnnPreset;
        public event System.EventHandler SaveChnnPreset;
        /// <summary>
        /// Raised with the new channel index as sender before the controls are reloaded for that
        /// channel.
        /// </summary>
        public event System.EventHandler ChnIndexChanged;

        public LinkParameter _LinkParameter;
        List<XoverViewData> xoverViewDatas;
        /// <summary>
        /// Per-channel FIR file descriptions, filled from payloads received for channels 0 to 3.
        /// </summary>
        public string[] FirFileNameList = new string[4];
        /// <summary>
        /// Per-channel tap counts shown on the FIR panel; "512" is shown until a payload for that
        /// channel arrives.
        /// </summary>
        public string[] FirFileTapsList = new string[4] { "512", "512", "512", "512" };
        /// <summary>
        /// Name of an imported file that has not been downloaded yet; while it is non-empty,
        /// closing the FIR panel asks whether to download first.
        /// </summary>
        public string FirFileName = string.Empty;
        /// <summary>
        /// Coefficients as text, shared by import, preview, download and latency calculation; null
        /// until a file is imported or a payload is shown.
        /// </summary>
        public string[] fir_data = null;
        byte[] firdata = null;
        /// <summary>
        /// Reassembly buffer for an incoming coefficient file, sized to the announced file size and
        /// written chunk by chunk at each chunk's position.
        /// </summary>
        byte[] RecfirData = null;
        /// <summary>
        /// Builds the control lists, stores index Tags and attaches handlers; the default radio
        /// states are set before initEventHandle runs, so their Checked handlers do not fire for
        /// them.
        /// </summary>
        public XoverView()
        {
            InitializeComponent();
            timerHelp = new System.Windows.Forms.Timer();
            // Repeat period in milliseconds while a step button is held.
            timerHelp.Interval = 400;
            timerHelp.Enabled = false;
            timerHelp.Tick += TimerHelp_Tick;
            radioButtons = new List<RadioButton>()
            {
              rad_chn1, rad_chn2, rad_chn3, rad_chn4
            };
            AddSubBtn = new List<Button>()
            {
                btn_add_delay, btn_add_hfreq, btn_add_lfreq, btn_add_peak_release, btn_add_peak_thres,btn_add_rms_attack,btn_add_rms_release,btn_add_rms_thres
            };
            DelSubBtn = new List<Button>()
            {
                btn_del_delay,btn_del_hfreq,btn_del_lfreq,btn_del_peak_release,btn_del_peak_thres,btn_del_rms_attack,btn_del_rms_release,btn_del_rms_thres
            };
            latencyList = new List<CheckBox>() { latency_link1, latency_link2, latency_link3, latency_link4 };
            // A click gives one step through Click. Holding the button starts the timer and adds
            // one more step every 400 ms until release.
            foreach (Button item in AddSubBtn)
            {
                item.FocusVisualStyle = null;
                item.Click += Addbtn_Click;
                item.PreviewMouseLeftButtonDown += btn_PreviewMouseLeftButtonDown;
                item.PreviewMouseLeftButtonUp += btn_PreviewMouseLeftButtonUp;
            }
            foreach (Button item in DelSubBtn)
            {
                item.FocusVisualStyle = null;
                item.Click += Delbtn_Click;
                item.PreviewMouseLeftButtonDown += btn_PreviewMouseLeftButtonDown;
                item.PreviewMouseLeftButtonUp += btn_PreviewMouseLeftButtonUp;
            }

            for (int i = 0; i < radioButtons.Count; i++)
            {
                // The Tag is the channel index that Chnn_Checked parses back.
                radioButtons[i].Tag = i;
                radioButtons[i].Checked += Chnn_Checked;
            }
            for (int i = 0; i < latencyList.Count; i++)
            {
                latencyList[i].Tag = i;
                // Checked and Unchecked share one handler, which reads IsChecked, so both
                // directions reach the model.
                latencyList[i].Checked += LatencyBypass_Checked;
                latencyList[i].Unchecked += LatencyBypass_Checked;
            }
            rad_Freq.IsChecked = true;
            rad_wrapped.IsChecked = true;
            rad_log.IsChecked = true;
            rad_freq_phase.IsChecked = true;
            // Hidden by hand because Rad_Freq_Checked is attached only later in initEventHandle
            // and so did not run when rad_Freq was checked above.
            chk_removefir_latency.Visibility = Visibility.Collapsed;
            initEventHandle();
        }

        
    

        /// <summary>
        /// Repeats the held button's step on every timer tick.
        /// </summary>
        private void TimerHelp_Tick(object sender, EventArgs e)
        {
            if (CurrSubBtn != null)
            {
                SetSubValue(CurrSubBtn);
            }
        }

        /// <summary>
        /// Releasing the button ends the hold: the target is cleared and the timer stops, so no
        /// further ticks change a slider.
        /// </summary>
        private void btn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CurrSubBtn = null;
            timerHelp.Enabled = false;
            timerHelp.Stop();
        }

        /// <summary>
        /// Remembers which button is held and starts the repeat timer; Click still supplies the
        /// first step.
        /// </summary>
        private void btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CurrSubBtn = (Button)sender;
            timerHelp.Enabled = true;
            timerHelp.Start();
        }

        private void Addbtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            SetSubValue(btn);
        }

        private void Delbtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            SetSubValue(btn);
        }

        /// <summary>
        /// Step sizes: delay moves by 2, both corner frequencies by 10, and every limiter value by
        /// 1. Changing a slider's Value raises ValueChanged, which updates the text box and, when
        /// the throttle allows, the model.
        /// </summary>
        private void SetSubValue(Button btn)
        {
            if (AddSubBtn.Contains(btn))
            {

                if (btn == btn_add_delay)
                {
                    slider_delay.Value += 2;
                }
                else if (btn == btn_add_hfreq)
                {
                    slider_Hfreq.Value += 10;
                }
                else if (btn == btn_add_lfreq)
                {
                    slider_Lfreq.Value += 10;
                }
                else if (btn == btn_add_peak_release)
                {
                    slider_peak_decay.Value += 1;
                }
                else if (btn == btn_add_peak_thres)
                {
                    slider_peak_thres.Value += 1;
                }
                else if (btn == btn_add_rms_attack)
                {
                    slider_rms_attack.Value += 1;
                }
                else if (btn == btn_add_rms_release)
                {
                    slider_rms_release.Value += 1;
                }
                else if (btn == btn_add_rms_thres)
                {
                    slider_rms_thres.Value += 1;
                }
            }
            else
            {
                if (btn == btn_del_delay)
                {
                    slider_delay.Value -= 2;
                }
                else if (btn == btn_del_hfreq)
                {
                    slider_Hfreq.Value -= 10;
                }
                else if (btn == btn_del_lfreq)
                {
                    slider_Lfreq.Value -= 10;
                }
                else if (btn == btn_del_peak_release)
                {
                    slider_peak_decay.Value -= 1;
                }
                else if (btn == btn_del_peak_thres)
                {
                    slider_peak_thres.Value -= 1;
                }
                else if (btn == btn_del_rms_attack)
                {
                    slider_rms_attack.Value -= 1;
                }
                else if (btn == btn_del_rms_release)
                {
                    slider_rms_release.Value -= 1;
                }
                else if (btn == btn_del_rms_thres)
                {
                    slider_rms_thres.Value -= 1;
                }
            }
        }

        /// <summary>
        /// Wires the remaining controls. Where a handler is first removed and then added, running
        /// this method again still leaves exactly one subscription for that event.
        /// </summary>
        void initEventHandle()
        {
            btn_all_view.PreviewMouseLeftButtonDown += Btn_all_view_PreviewMouseLeftButtonDown;
            rad_magn.Checked += Rad_magn_phase_Checked;
            rad_phase.Checked += Rad_magn_phase_Checked;
            chk_FirBypass.Checked += Chk_FirBypass_Checked;
            chk_FirBypass.Unchecked += Chk_FirBypass_Checked;
            chk_PEAK_Bypass.Checked += Chk_Limiter_Bypass_Checked;
            chk_PEAK_Bypass.Unchecked += Chk_Limiter_Bypass_Checked;
            chk_RMS_Bypass.Checked += Chk_Limiter_Bypass_Checked;
            chk_RMS_Bypass.Unchecked += Chk_Limiter_Bypass_Checked;


            // Removing a handler that is not attached does nothing, so these removals are harmless
            // on the first run and stop a second attachment later.
            rad_unwrapped.Checked -= RadioButton_Phase_CheckedChanged;
            rad_linear.Checked -= RadioButton_Phase_CheckedChanged;
            rad_log.Checked -= RadioButton_Phase_CheckedChanged;
            rad_wrapped.Checked -= RadioButton_Phase_CheckedChanged;
            btn_fir_close.PreviewMouseLeftButtonDown += Btn_fir_close_PreviewMouseLeftButtonDown;
            btn_fir_open.PreviewMouseLeftButtonDown += Btn_fir_open_PreviewMouseLeftButtonDown;

            button_download.PreviewMouseLeftButtonDown -= Button_dwon_Click;
            button_upload.PreviewMouseLeftButtonDown -= Button_upload_Click;
            btn_import.PreviewMouseLeftButtonDown -= Btn_import_PreviewMouseLeftButtonDown;

            rad_impulse.Checked -= Rad_impulse_Checked;
            rad_impulse.Unchecked -= Rad_impulse_Checked;
            rad_Freq.Checked -= Rad_Freq_Checked;
            rad_Freq.Unchecked -= Rad_Freq_Checked;
            chk_removefir_latency.Checked -= Chk_removefir_latency_Checked;
            chk_removefir_latency.Unchecked -= Chk_removefir_latency_Checked;

            chk_removefir_latency.Checked += Chk_removefir_latency_Checked;
            chk_removefir_latency.Unchecked += Chk_removefir_latency_Checked;
            rad_Freq.Checked += Rad_Freq_Checked;
            rad_Freq.Unchecked += Rad_Freq_Checked;
            rad_impulse.Checked += Rad_impulse_Checked;
            rad_impulse.Unchecked += Rad_impulse_Checked;
            rad_linear.Checked += RadioButton_Phase_CheckedChanged;
            rad_log.Checked += RadioButton_Phase_CheckedChanged;
            rad_wrapped.Checked += RadioButton_Phase_CheckedChanged;
            rad_unwrapped.Checked += RadioButton_Phase_CheckedChanged;

            button_download.PreviewMouseLeftButtonDown += Button_dwon_Click;
            button_upload.PreviewMouseLeftButtonDown += Button_upload_Click;
            btn_import.PreviewMouseLeftButtonDown += Btn_import_PreviewMouseLeftButtonDown;
            cbox_HType.SelectionChanged += Cbox_HType_SelectionChanged;
            cbox_LType.SelectionChanged += Cbox_LType_SelectionChanged;
            cbox_HSolpe.SelectionChanged += Cbox_HSlope_SelectionChanged;
            cbox_LSolpe.SelectionChanged += Cbox_LSlope_SelectionChanged;
            // Every slider shares ValueChanged, which tells them apart by Name.
            slider_Hfreq.ValueChanged += ValueChanged;
            slider_Lfreq.ValueChanged += ValueChanged;
            slider_delay.ValueChanged += ValueChanged;
            slider_peak_decay.ValueChanged += ValueChanged;
            slider_peak_thres.ValueChanged += ValueChanged;
            slider_rms_attack.ValueChanged += ValueChanged;
            slider_rms_release.ValueChanged += ValueChanged;
            slider_rms_thres.ValueChanged += ValueChanged;

            // Mouse release commits the slider's final value, which ValueChanged's 30 ms throttle
            // may have skipped during the drag.
            slider_Hfreq.PreviewMouseUp += Slider_PreviewMouseUp;
            slider_Lfreq.PreviewMouseUp += Slider_PreviewMouseUp;
            slider_delay.PreviewMouseUp += Slider_PreviewMouseUp;
            slider_peak_decay.PreviewMouseUp += Slider_PreviewMouseUp;
            slider_peak_thres.PreviewMouseUp += Slider_PreviewMouseUp;
            slider_rms_attack.PreviewMouseUp += Slider_PreviewMouseUp;
            slider_rms_release.PreviewMouseUp += Slider_PreviewMouseUp;
            slider_rms_thres.PreviewMouseUp += Slider_PreviewMouseUp;

            // Only the three custom text boxes raise ValueChanged; the limiter fields are plain
            // text boxes that commit on Enter through Txt_KeyDown.
            txt_HFreq.ValueChanged += Txt_HFreq_ValueChanged;
            txt_LFreq.ValueChanged += Txt_HFreq_ValueChanged;
            txt_delay.ValueChanged += Txt_HFreq_ValueChanged;
            txt_peak_decay.KeyDown += Txt_KeyDown;
            txt_peak_thres.KeyDown += Txt_KeyDown;
            txt_rms_attack.KeyDown += Txt_KeyDown;
            txt_rms_release.KeyDown += Txt_KeyDown;
            txt_rms_thres.KeyDown += Txt_KeyDown;


            // Both corner bypass boxes share one handler, which picks the corner by comparing the
            // sender.
            chk_high_bypass.Checked += Chk_bypass_Checked;
            chk_high_bypass.Unchecked += Chk_bypass_Checked;
            chk_low_bypass.Checked += Chk_bypass_Checked;
            chk_low_bypass.Unchecked += Chk_bypass_Checked;

        }


        /// <summary>
        /// Runs when the mouse is released over a slider. It copies the value to the matching text
        /// field and writes it to the model only when it differs, so a click that moved nothing
        /// raises no model change.
        /// </summary>
        private void Slider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Slider slider = (Slider)sender;
            if (slider.Name.Equals(slider_Hfreq.Name))
            {
                this.txt_HFreq.Value = slider_Hfreq.Value;
                // Convert.ToUInt32 rounds the double slider value to the nearest integer, with
                // halves going to the even neighbour, before the comparison.
                if (!CurrxoverViewData.XoverParam.HighCorner.Freq.Value.Equals(Convert.ToUInt32(slider.Value)))
                {
                    CurrxoverViewData.XoverParam.HighCorner.Freq.Value = Convert.ToUInt32(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_Lfreq.Name))
            {
                this.txt_LFreq.Value = slider_Lfreq.Value;
                if (!CurrxoverViewData.XoverParam.LowCorner.Freq.Value.Equals(Convert.ToUInt32(slider.Value)))
                {
                    CurrxoverViewData.XoverParam.LowCorner.Freq.Value = Convert.ToUInt32(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_delay.Name))
            {
                // A channel that belongs to the output group must keep its own delay plus the
                // group delay within the slider maximum; with maximum 1000 and group delay 300 the
                // slider is pulled back to 700.
                if (GroupParameter != null)
                {
                    if (GroupParameter.OutputChnnGroup.ContainsKey(IP))
                    {
                        if (GroupParameter.OutputChnnGroup[IP][Chnindex])
                        {
                            if (slider_delay.Value > slider_delay.Maximum - GroupParameter.XoverViewData.DelayParam.USec.Value)
                            {
                                slider_delay.Value = slider_delay.Maximum - GroupParameter.XoverViewData.DelayParam.USec.Value;
                            }
                        }
                    }
                }
                // Set after the clamp, so the text shows the clamped value.
                txt_delay.Value = slider.Value;
                if (!CurrxoverViewData.DelayParam.USec.Value.Equals(Convert.ToUInt16(slider.Value)))
                {
                    CurrxoverViewData.DelayParam.USec.Value = Convert.ToUInt16(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_peak_decay.Name))
            {
                // The limiter fields are plain text boxes, so the number is written as text.
                txt_peak_decay.Text = slider.Value.ToString();
                if (!CurrxoverViewData.LimParam.LRelease.Value.Equals(Convert.ToUInt16(slider.Value)))
                {
                    CurrxoverViewData.LimParam.LRelease.Value = Convert.ToUInt16(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_peak_thres.Name))
            {
                txt_peak_thres.Text = slider.Value.ToString();
                if (!CurrxoverViewData.LimParam.LThresHold.Value.Equals(Convert.ToInt16(slider.Value)))
                {
                    CurrxoverViewData.LimParam.LThresHold.Value = Convert.ToInt16(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_rms_attack.Name))
            {
                txt_rms_attack.Text = slider.Value.ToString();
                if (!CurrxoverViewData.LimParam.RMSAttack.Value.Equals(Convert.ToInt32(slider.Value)))
                {
                    CurrxoverViewData.LimParam.RMSAttack.Value = Convert.ToInt32(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_rms_release.Name))
            {
                txt_rms_release.Text = slider.Value.ToString();
                if (!CurrxoverViewData.LimParam.RMSRelease.Value.Equals(Convert.ToInt32(slider.Value)))
                {
                    CurrxoverViewData.LimParam.RMSRelease.Value = Convert.ToInt32(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_rms_thres.Name))
            {
                txt_rms_thres.Text = slider.Value.ToString();
                if (!CurrxoverViewData.LimParam.RMSThresHold.Value.Equals(Convert.ToInt32(slider.Value)))
                {
                    CurrxoverViewData.LimParam.RMSThresHold.Value = Convert.ToInt32(slider.Value);
                }
            }
        }

        /// <summary>
        /// Shared by the three custom text boxes. Moving the slider here lets ValueChanged write
        /// the model, so a typed value follows the same path as a dragged one.
        /// </summary>
        private void Txt_HFreq_ValueChanged(object sender, EventArgs e)
        {
            CustomControls.customTextBox txtbox = (CustomControls.customTextBox)sender;
            if (txtbox.Name.Equals(txt_HFreq.Name))
            {
                slider_Hfreq.Value = txtbox.Value;
            }
            else if (txtbox.Name.Equals(txt_LFreq.Name))
            {
                slider_Lfreq.Value = txtbox.Value;
            }
            else if (txtbox.Name.Equals(txt_delay.Name))
            {
                slider_delay.Value = txtbox.Value;
            }
        }

        /// <summary>
        /// The check box and the model flag are inverse: checked (shown as bypass) stores ByPass
        /// false. XOVERParam_Changed applies the same inversion when loading.
        /// </summary>
        private void Chk_bypass_Checked(object sender, RoutedEventArgs e)
        {
            CustomControls.CheckBoxEx chk = (CustomControls.CheckBoxEx)sender;
            // The caption comes from the language table at the current LangCode index and follows
            // the checked state.
            chk.Content = chk.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            if (chk.Equals(chk_high_bypass))
            {
                this.CurrxoverViewData.XoverParam.HighCorner.ByPass.Value = !chk.IsChecked.Value;
            }
            else
            {
                this.CurrxoverViewData.XoverParam.LowCorner.ByPass.Value = !chk.IsChecked.Value;
            }
        }

    
        /// <summary>
        /// Opens the combined magnitude and phase view for this device's crossover and blocks until
        /// it is closed.
        /// </summary>
        private void Btn_all_view_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Dialog.MagnPhaseView MagnPhaseView = new Dialog.MagnPhaseView(ParamteEnum.MagnPhase.XOVER, IP);
            MagnPhaseView.ShowDialog();
        }

        private void Rad_magn_phase_Checked(object sender, RoutedEventArgs e)
        {
            // Only the phase button's state is read; any change between the two buttons switches
            // the diagram.
            dsp_xover.IsShowPhase = rad_phase.IsChecked.Value;
        }
        /// <summary>
        /// Shared by the peak and RMS limiter boxes. Unlike the corner filters, the checked state
        /// is stored as is, with no inversion.
        /// </summary>
        private void Chk_Limiter_Bypass_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)(sender);

            bool bypass = chk.IsChecked.Value;
            if (chk.Name.Equals(chk_PEAK_Bypass.Name))
            {
                this.CurrxoverViewData.LimParam.Bypass.Value = bypass;
                chk_PEAK_Bypass.Content = bypass ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
                
            }
            else
            {
                this.CurrxoverViewData.LimParam.RMSBypass.Value = bypass;
                chk_RMS_Bypass.Content = bypass ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            }
        }


        /// <summary>
        /// Only affects the phase plot; this box is visible only while the phase curve is selected
        /// (see Rad_Freq_Checked).
        /// </summary>
        private void Chk_removefir_latency_Checked(object sender, RoutedEventArgs e)
        {
            firPhans1.IsRemoveLatency = chk_removefir_latency.IsChecked.Value;
        }

        /// <summary>
        /// Reapplies every caption from the language tables at the current LangCode; the bypass
        /// boxes take the bypass or unbypass text that matches their checked state.
        /// </summary>
        public void ChangeLanuage()
        {
            rad_magn.Content = LanguageConfig.magnitude[LanguageConfig.LangCode];
            rad_phase.Content = LanguageConfig.phase[LanguageConfig.LangCode];
            btn_all_view.Content = LanguageConfig.view[LanguageConfig.LangCode];
            lbl_delay.Content = LanguageConfig.Delay[LanguageConfig.LangCode];
            lbl_hfreq.Content = LanguageConfig.Hfreq[LanguageConfig.LangCode];
            lbl_lfreq.Content = LanguageConfig.Lfreq[LanguageConfig.LangCode];
            lbl_fir.Content = LanguageConfig.Firter[LanguageConfig.LangCode];
            lbl_peak_limit.Content = LanguageConfig.PEAKLimiter[LanguageConfig.LangCode];
            lbl_rms_limit.Content = LanguageConfig.RMSLimiter[LanguageConfig.LangCode];
            lbl_htype.Content = LanguageConfig.HType[LanguageConfig.LangCode];
            lbl_ltype.Content = LanguageConfig.LType[LanguageConfig.LangCode];
            lbl_hslope.Content = LanguageConfig.HSlope[LanguageConfig.LangCode];
            lbl_lslope.Content = LanguageConfig.LSlope[LanguageConfig.LangCode];
            chk_FirBypass.Content = chk_FirBypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode]; ;
            chk_high_bypass.Content = chk_high_bypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode]; ;
            chk_low_bypass.Content = chk_low_bypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode]; ;
            lbl_rms_attack.Content = LanguageConfig.Attack[LanguageConfig.LangCode];
            lbl_rms_release.Content = LanguageConfig.Release[LanguageConfig.LangCode];
            lbl_peak_release.Content = LanguageConfig.Release[LanguageConfig.LangCode];
            cbox_h_bessel.Content = LanguageConfig.Bessel[LanguageConfig.LangCode];
            cbox_l_bessel.Content = LanguageConfig.Bessel[LanguageConfig.LangCode];
            cbox_h_btworth.Content = LanguageConfig.Butwrth[LanguageConfig.LangCode];
            cbox_l_btworth.Content = LanguageConfig.Butwrth[LanguageConfig.LangCode];
            cbox_h_linkril.Content = LanguageConfig.Lnk_Ril[LanguageConfig.LangCode];
            cbox_l_linkril.Content = LanguageConfig.Lnk_Ril[LanguageConfig.LangCode];
            button_upload.Content = LanguageConfig.upload[LanguageConfig.LangCode];
            button_download.Content = LanguageConfig.save[LanguageConfig.LangCode];
            btn_import.Content = LanguageConfig.Loaded[LanguageConfig.LangCode];
            rad_impulse.Content = LanguageConfig.Impulsecurve[LanguageConfig.LangCode];
            rad_freq_phase.Content = LanguageConfig.Amplitudecurve[LanguageConfig.LangCode];
            rad_Freq.Content = LanguageConfig.Ampcurve[LanguageConfig.LangCode];
            rad_Phase.Content = LanguageConfig.phasecurve[LanguageConfig.LangCode];
            chk_removefir_latency.Content = LanguageConfig.removeFirLatency[LanguageConfig.LangCode];
            lbl_latency.Content = LanguageConfig.latency[LanguageConfig.LangCode];
            lbl_taps.Content = LanguageConfig.taps[LanguageConfig.LangCode];
            lbl_latency_link.Content = LanguageConfig.latency_link[LanguageConfig.LangCode];
            chk_PEAK_Bypass.Content = chk_PEAK_Bypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode]; ;
            chk_RMS_Bypass.Content = chk_RMS_Bypass.IsChecked.Value ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode]; ;
        }
        /// <summary>
        /// Stores the FIR bypass flag without inversion; the change notification then reaches
        /// Xover_Changed and Fir_Xover_PropertyChanged.
        /// </summary>
        private void Chk_FirBypass_Checked(object sender, RoutedEventArgs e)
        {
            bool bypass = chk_FirBypass.IsChecked.Value;
            chk_FirBypass.Content = bypass ? LanguageConfig.Bypass[LanguageConfig.LangCode] : LanguageConfig.Unbypass[LanguageConfig.LangCode];
            this.CurrxoverViewData.XoverParam.Fir_ByPass.Value = bypass;
        }
        /// <summary>
        /// Commits a typed value when Enter is pressed by passing the box and its slider to
        /// AddDeviceParameter.GetSliderValue, with a per-field third argument. It is subscribed for
        /// the five limiter boxes in initEventHandle.
        /// </summary>
        private void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtbox = (TextBox)sender;
            if (e.Key == Key.Enter)
            {
                if (txtbox.Name.Equals(txt_HFreq.Name))
                {
                    AddDeviceParameter.GetSliderValue(this.slider_Hfreq, txtbox, 1);
                }
                else if (txtbox.Name.Equals(txt_LFreq.Name))
                {
                    AddDeviceParameter.GetSliderValue(this.slider_Lfreq, txtbox, 1);
                }
                else if (txtbox.Name.Equals(txt_delay.Name))
                {
                    AddDeviceParameter.GetSliderValue(this.slider_delay, txtbox, 2);
                }
                else if (txtbox.Name.Equals(txt_peak_decay.Name))
                {
                    AddDeviceParameter.GetSliderValue(this.slider_peak_decay, txtbox, 0);
                }
                else if (txtbox.Name.Equals(txt_peak_thres.Name))
                {
                    AddDeviceParameter.GetSliderValue(this.slider_peak_thres, txtbox, 0);
                }
                else if (txtbox.Name.Equals(txt_rms_attack.Name))
                {
                    AddDeviceParameter.GetSliderValue(this.slider_rms_attack, txtbox, 0);
                }
                else if (txtbox.Name.Equals(txt_rms_release.Name))
                {
                    AddDeviceParameter.GetSliderValue(this.slider_rms_release, txtbox, 0);
                }
                else if (txtbox.Name.Equals(txt_rms_thres.Name))
                {
                    AddDeviceParameter.GetSliderValue(this.slider_rms_thres, txtbox, 0);
                }
            }
        }

        /// <summary>
        /// Throttle for slider drags. It returns false, meaning a write is allowed, when at least
        /// 30 ms have passed since the last allowed write, and records the time. Masking with
        /// Int32.MaxValue keeps the count non-negative after Environment.TickCount wraps. With
        /// _tickCount 1000, a call at 1020 returns true (skip), and a call at 1035 returns false
        /// and stores 1035.
        /// </summary>
        private bool TickCountOut()
        {
            if (((Environment.TickCount & Int32.MaxValue) - _tickCount) >= 30)
            {
                _tickCount = Environment.TickCount & Int32.MaxValue;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fires on every slider value change, whether from dragging, step buttons or model
        /// refreshes. The text mirror is always updated, while the model write is throttled by
        /// TickCountOut; Slider_PreviewMouseUp later commits the final value.
        /// </summary>
        private void ValueChanged(object sender, EventArgs e)
        {

            Slider slider = (Slider)sender;
            if (slider.Name.Equals(slider_Hfreq.Name))
            {
                this.txt_HFreq.Value = slider_Hfreq.Value;
                if (!TickCountOut())
                {
                    // Convert.ToUInt32 rounds to the nearest integer, so a slider at 1234.6 stores
                    // 1235.
                    CurrxoverViewData.XoverParam.HighCorner.Freq.Value = Convert.ToUInt32(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_Lfreq.Name))
            {
                this.txt_LFreq.Value = slider_Lfreq.Value;
                if (!TickCountOut())
                {
                    CurrxoverViewData.XoverParam.LowCorner.Freq.Value = Convert.ToUInt32(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_delay.Name))
            {
                if (GroupParameter != null)
                {
                    if (GroupParameter.OutputChnnGroup.ContainsKey(IP))
                    {
                        if (GroupParameter.OutputChnnGroup[IP][Chnindex])
                        {
                            // Same group-delay cap as in Slider_PreviewMouseUp; assigning Value
                            // here raises this handler again with the clamped value.
                            if (slider_delay.Value > slider_delay.Maximum - GroupParameter.XoverViewData.DelayParam.USec.Value)
                            {
                                slider_delay.Value = slider_delay.Maximum - GroupParameter.XoverViewData.DelayParam.USec.Value;
                            }
                        }
                    }
                }
                txt_delay.Value = slider.Value;
                if (!TickCountOut())
                {

                    // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535, so
                    // the delay slider's range must stay within that.
                    CurrxoverViewData.DelayParam.USec.Value = Convert.ToUInt16(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_peak_decay.Name))
            {
                txt_peak_decay.Text = slider.Value.ToString();
                if (!TickCountOut())
                {

                    CurrxoverViewData.LimParam.LRelease.Value = Convert.ToUInt16(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_peak_thres.Name))
            {
                txt_peak_thres.Text = slider.Value.ToString();
                if (!TickCountOut())
                {

                    // The peak threshold is signed (Int16), unlike the unsigned peak release
                    // above.
                    CurrxoverViewData.LimParam.LThresHold.Value = Convert.ToInt16(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_rms_attack.Name))
            {
                txt_rms_attack.Text = slider.Value.ToString();
                if (!TickCountOut())
                {

                    CurrxoverViewData.LimParam.RMSAttack.Value = Convert.ToInt32(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_rms_release.Name))
            {
                txt_rms_release.Text = slider.Value.ToString();
                if (!TickCountOut())
                {
                    CurrxoverViewData.LimParam.RMSRelease.Value = Convert.ToInt32(slider.Value);
                }
            }
            else if (slider.Name.Equals(slider_rms_thres.Name))
            {
                txt_rms_thres.Text = slider.Value.ToString();
                if (!TickCountOut())
                {
                    CurrxoverViewData.LimParam.RMSThresHold.Value = Convert.ToInt32(slider.Value);
                }
            }
        }

        /// <summary>
        /// Writes the filter type index straight into the model unless SetCombox is filling the
        /// box.
        /// </summary>
        private void Cbox_HType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_settingCombox) return;
            CurrxoverViewData.XoverParam.HighCorner.FType.Value = cbox_HType.SelectedIndex;
        }

        private void Cbox_LType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_settingCombox) return;
            CurrxoverViewData.XoverParam.LowCorner.FType.Value = cbox_LType.SelectedIndex;
        }

        private void Cbox_HSlope_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_settingCombox) return;
            // Slope index to filter order: index 0 gives order 1, 1 gives 3 and 2 gives 5.
            // SetCombox reverses this with (order - 1) / 2.
            CurrxoverViewData.XoverParam.HighCorner.FOrder.Value = cbox_HSolpe.SelectedIndex * 2 + 1;
        }

        private void Cbox_LSlope_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_settingCombox) return;
            CurrxoverViewData.XoverParam.LowCorner.FOrder.Value = cbox_LSolpe.SelectedIndex * 2 + 1;
        }
        /// <summary>
        /// Leaving the FIR panel: if an imported file is still pending, the user may download it
        /// now; declining drops the pending name so the question is not asked again, while the
        /// coefficients stay in fir_data.
        /// </summary>
        private void Btn_fir_close_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(FirFileName))
            {
                if (MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.FirFileTip[LanguageConfig.LangCode], true))
                {
                    // Called with null arguments; Button_dwon_Click does not read them.
                    Button_dwon_Click(null, null);
                }
                else
                {
                    FirFileName = string.Empty;
                }
            }
            grid_fir.Visibility = Visibility.Collapsed;
            grid_xover.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Showing the FIR panel redraws the plots from the coefficient payload cached for this
        /// channel in the device's model, when one exists for IP. SetFIRView also recomputes and
        /// stores the channel's FIR latency.
        /// </summary>
        private void Btn_fir_open_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            grid_fir.Visibility = Visibility.Visible;
            grid_xover.Visibility = Visibility.Collapsed;
            if (MainViewModelList.ContainsKey(IP))
            {
                SetFIRView(MainViewModelList[IP].fir_file_cmd[Chnindex]);
            }
        }

        /// <summary>
        /// The Tag gives the channel, so any latency box can be toggled regardless of the selected
        /// channel; writing the flag raises Fir_Xover_PropertyChanged, which refreshes every
        /// latency caption.
        /// </summary>
        private void LatencyBypass_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            int index = Convert.ToInt32(chk.Tag.ToString());
            if (XoverViewDatas != null)
            {
                XoverViewDatas[index].XoverParam.Fir_Latency_ByPass.Value = chk.IsChecked.Value;
            }

        }

        /// <summary>
        /// Switches the edited channel. Only a button becoming checked, with channel data loaded,
        /// proceeds. The new record is selected, listeners are told, the controls are reloaded, and
        /// the group-delay label is shown only when this channel belongs to the output group.
        /// </summary>
        private void Chnn_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;

            if (XoverViewDatas == null || !radioButton.IsChecked.Value)
                return;

            Chnindex = int.Parse(((RadioButton)sender).Tag.ToString());
            this.CurrxoverViewData = XoverViewDatas[Chnindex];
            ChnIndexChanged?.Invoke(Chnindex,null);
            InitXover_parameter();
            if (GroupParameter != null)
            {
                if (_GroupParameter.OutputChnnGroup.ContainsKey(IP))
                {

                    // True when this channel is a member of the output group for this device; the
                    // label shows the group delay only then.
                    bool mute = GroupParameter.OutputChnnGroup[IP][Chnindex];
                    lbl_groupDelay.Visibility = mute ? Visibility.Visible : Visibility.Collapsed;
                    lbl_groupDelay.Content = GetStringFarmat(GroupParameter.XoverViewData.DelayParam.USec.Value, 2, 0);
                }
            }
            else
            {
                lbl_groupDelay.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Setting a new group detaches the old group's delay notification and subscribes the new
        /// one through InitGroupParameter; null hides the group-delay label.
        /// </summary>
        public GroupParameter GroupParameter
        {
            get
            {
                return _GroupParameter;
            }
            set
            {
                if (_GroupParameter != null)
                {
                    // The getter still returns the old group here, because the field is replaced
                    // only on the next line.
                    GroupParameter.GroupDelay_PropertyChanged -= GroupUSec_PropertyChanged;

                }
                _GroupParameter = value;
                if (_GroupParameter != null)
                {
                    InitGroupParameter();
                }
                else
                {
                    lbl_groupDelay.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Subscribes to group delay changes only when IP is set and the group has an entry for
        /// this device; otherwise it returns without subscribing, and the label is not refreshed
        /// later.
        /// </summary>
        private void InitGroupParameter()
        {
            if (IP == null)
            {
                return;
            }
            if (GroupParameter.OutputChnnGroup.Count == 0)
            {
                return;
            }
            if (GroupParameter.OutputChnnGroup.ContainsKey(IP))
            {
                bool mute = GroupParameter.OutputChnnGroup[IP][Chnindex];
                lbl_groupDelay.Visibility = mute ? Visibility.Visible : Visibility.Collapsed;
                lbl_groupDelay.Content = GetStringFarmat(GroupParameter.XoverViewData.DelayParam.USec.Value, 2, 0);
                GroupParameter.GroupDelay_PropertyChanged += GroupUSec_PropertyChanged;
            }
        }

        /// <summary>
        /// Applies only while this channel is in the group and the group works on outputs: the
        /// label shows the new group delay and the channel delay is pulled back so both together
        /// fit under the slider maximum.
        /// </summary>
        private void GroupUSec_PropertyChanged(object sender, EventArgs e)
        {
            if (GroupParameter.OutputChnnGroup[IP][Chnindex] && GroupParameter.InOrOut == GroupParameter.inOrout.Out)
            {
                this.lbl_groupDelay.Content = GetStringFarmat(GroupParameter.XoverViewData.DelayParam.USec.Value, 2, 0);
                if (slider_delay.Value > slider_delay.Maximum - GroupParameter.XoverViewData.DelayParam.USec.Value)
                {
                    slider_delay.Value = slider_delay.Maximum - GroupParameter.XoverViewData.DelayParam.USec.Value;
                }
            }
        }
        /// <summary>
        /// The record of the selected channel; every control handler reads and writes through it,
        /// so it must be set before the user edits anything.
        /// </summary>
        XoverViewData CurrxoverViewData { get => currxoverViewData; set => currxoverViewData = value; }

        /// <summary>
        /// Removing before adding keeps a single Link_EventHandle subscription if the same object
        /// is assigned twice.
        /// </summary>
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
                    _LinkParameter.LinkEventHandle -= Link_EventHandle;
                    _LinkParameter.LinkEventHandle += Link_EventHandle;
                }
            }
        }

        /// <summary>
        /// Assigning the channel list subscribes each channel's FIR flags and latency (all
        /// channels, because all four latency captions show them), fills the latency boxes, and
        /// loads the controls for the channel at Chnindex. The latency boxes cover four channels,
        /// so the list is indexed for at most four entries.
        /// </summary>
        public List<XoverViewData> XoverViewDatas
        {
            get
            {
                return xoverViewDatas;
            }
            set
            {
                xoverViewDatas = value;
                if (xoverViewDatas != null && xoverViewDatas.Count > 0)
                {
                    for (int i = 0; i < xoverViewDatas.Count; i++)
                    {
                        // Removing first keeps one subscription per record when the same list is
                        // assigned again.
                        xoverViewDatas[i].XoverParam.Fir_ByPass.PropertyChanged -= Fir_Xover_PropertyChanged;
                        xoverViewDatas[i].XoverParam.Fir_Latency.PropertyChanged -= Fir_Xover_PropertyChanged;
                        xoverViewDatas[i].XoverParam.Fir_Latency_ByPass.PropertyChanged -= Fir_Xover_PropertyChanged;
                        xoverViewDatas[i].XoverParam.Fir_ByPass.PropertyChanged += Fir_Xover_PropertyChanged;
                        xoverViewDatas[i].XoverParam.Fir_Latency.PropertyChanged += Fir_Xover_PropertyChanged;
                        xoverViewDatas[i].XoverParam.Fir_Latency_ByPass.PropertyChanged += Fir_Xover_PropertyChanged;
                        latencyList[i].IsChecked = xoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value;
                        latencyList[i].Content = GetLatencyString(xoverViewDatas[i].XoverParam.Fir_Latency.Value, xoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value, xoverViewDatas[i].XoverParam.Fir_ByPass.Value);
                        if (i == Chnindex)
                        {
                            CurrxoverViewData = XoverViewDatas[Chnindex];
                            InitXover_parameter();
                        }

                    }

                }
            }
        }
        /// <summary>
        /// Caption for one channel's FIR latency. When firBypss is false the caption is zero;
        /// otherwise a latency-linked channel shows the largest linked latency and an unlinked one
        /// shows its own value.
        /// </summary>
        string GetLatencyString(UInt16 _laten, bool laten_bypass, bool firBypss)
        {

            string str_latency = GetStringFarmat(_laten, 2, 2);
            if (laten_bypass)
            {
                str_latency = GetMaxFirLatencyFormat();
            }
            if (!firBypss)
            {
                return GetStringFarmat(0, 2, 2);
            }
            return str_latency;
        }

        /// <summary>
        /// Largest latency among channels whose FIR flag and latency-link flag are both true; zero
        /// when none qualify. With linked latencies of 100, 250 and 80, every linked channel shows
        /// the value formatted from 250.
        /// </summary>
        string GetMaxFirLatencyFormat()
        {
            ushort MaxValue = 0;
            for (int i = 0; i < xoverViewDatas.Count; i++)
            {
                if (xoverViewDatas[i].XoverParam.Fir_ByPass.Value)
                {
                    if (xoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value)
                    {
                        if (xoverViewDatas[i].XoverParam.Fir_Latency.Value > MaxValue)
                        {
                            MaxValue = xoverViewDatas[i].XoverParam.Fir_Latency.Value;
                        }
                    }
                }
            }
            return GetStringFarmat(MaxValue, 2, 2);
        }

        /// <summary>
        /// Handles FIR flag and latency changes on any channel. It does nothing during a reload or
        /// without a LinkParameter. A FIR bypass change on the current channel is sent to the link
        /// event when at least two outputs are linked and that channel is one of them. Afterwards
        /// the FIR box, all four latency boxes and the current latency label are refreshed.
        /// </summary>
        private void Fir_Xover_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            INotifyValue bs = (INotifyValue)sender;
            if (LinkParameter == null || IsInitParamter)
            {
                return;
            }
            if (AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
            {

                // The notifying value's Index is used as the channel number for the link lookup.
                if (LinkParameter.outputLink[bs.Index])
                {
                    if (bs.Equals(CurrxoverViewData.XoverParam.Fir_ByPass))
                    {
                        LinkParameter.LinkEventHandle?.Invoke(XoverViewDatas[bs.Index], null);
                    }
                }
            }
            chk_FirBypass.IsChecked = CurrxoverViewData.XoverParam.Fir_ByPass.Value;
            // Reads four entries, so XoverViewDatas needs one record per channel.
            for (int i = 0; i < 4; i++)
            {
                latencyList[i].IsChecked = XoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value;
                latencyList[i].Content = GetLatencyString(XoverViewDatas[i].XoverParam.Fir_Latency.Value, XoverViewDatas[i].XoverParam.Fir_Latency_ByPass.Value, XoverViewDatas[i].XoverParam.Fir_ByPass.Value);
          
            }
            this.lbl_latency_time.Content = GetStringFarmat(CurrxoverViewData.XoverParam.Fir_ByPass.Value ? CurrxoverViewData.XoverParam.Fir_Latency.Value : 0, 2, 2);

        }

        /// <summary>
        /// Loads the selected record into every control. IsInitParamter is set first so the
        /// property handlers triggered by these assignments do not raise link events. Handlers are
        /// removed and then added again so each is attached once, and XOVERParam_Changed is then
        /// called directly to draw the diagram and set the combo boxes.
        /// </summary>
        private void InitXover_parameter()
        {
            if (CurrxoverViewData != null)
            {
                IsInitParamter = true;
                UnBindParam();
                chk_PEAK_Bypass.IsChecked = CurrxoverViewData.LimParam.Bypass.Value;
                chk_RMS_Bypass.IsChecked = CurrxoverViewData.LimParam.RMSBypass.Value;
                chk_FirBypass.IsChecked = CurrxoverViewData.XoverParam.Fir_ByPass.Value;
                this.lbl_latency_time.Content = GetStringFarmat(CurrxoverViewData.XoverParam.Fir_ByPass.Value ? CurrxoverViewData.XoverParam.Fir_Latency.Value : 0, 2, 0);
                // Range and value come from the parameter's own max, value and min, so each
                // channel's limits apply to its controls.
                this.slider_delay.Maximum = CurrxoverViewData.DelayParam.USec.max;
                this.slider_delay.Value = CurrxoverViewData.DelayParam.USec.Value;//double
                this.slider_delay.Minimum = CurrxoverViewData.DelayParam.USec.min;
                this.txt_delay.MaxValue = CurrxoverViewData.DelayParam.USec.max;
                this.txt_delay.Value = CurrxoverViewData.DelayParam.USec.Value;//double
                this.txt_delay.MinValue = CurrxoverViewData.DelayParam.USec.min;

                this.slider_Hfreq.Maximum = CurrxoverViewData.XoverParam.HighCorner.Freq.max;
                this.slider_Hfreq.Value = CurrxoverViewData.XoverParam.HighCorner.Freq.Value;
                this.slider_Hfreq.Minimum = CurrxoverViewData.XoverParam.HighCorner.Freq.min;
                this.txt_HFreq.MaxValue = CurrxoverViewData.XoverParam.HighCorner.Freq.max;
                this.txt_HFreq.Value = CurrxoverViewData.XoverParam.HighCorner.Freq.Value;
                this.txt_HFreq.MinValue = CurrxoverViewData.XoverParam.HighCorner.Freq.min;

                this.slider_Lfreq.Maximum = CurrxoverViewData.XoverParam.LowCorner.Freq.max;
                this.slider_Lfreq.Value = CurrxoverViewData.XoverParam.LowCorner.Freq.Value;
                this.slider_Lfreq.Minimum = CurrxoverViewData.XoverParam.LowCorner.Freq.min;
                this.txt_LFreq.MaxValue = CurrxoverViewData.XoverParam.LowCorner.Freq.max;
                this.txt_LFreq.Value = CurrxoverViewData.XoverParam.LowCorner.Freq.Value;
                this.txt_LFreq.MinValue = CurrxoverViewData.XoverParam.LowCorner.Freq.min;

                this.slider_peak_decay.Maximum = CurrxoverViewData.LimParam.LRelease.max;
                this.slider_peak_decay.Value = CurrxoverViewData.LimParam.LRelease.Value;//double
                this.slider_peak_decay.Minimum = CurrxoverViewData.LimParam.LRelease.min;

                this.slider_peak_thres.Maximum = CurrxoverViewData.LimParam.LThresHold.max;
                this.slider_peak_thres.Value = CurrxoverViewData.LimParam.LThresHold.Value;//double
                this.slider_peak_thres.Minimum = CurrxoverViewData.LimParam.LThresHold.min;

                this.slider_rms_attack.Maximum = CurrxoverViewData.LimParam.RMSAttack.max;
                this.slider_rms_attack.Value = CurrxoverViewData.LimParam.RMSAttack.Value;//double
                this.slider_rms_attack.Minimum = CurrxoverViewData.LimParam.RMSAttack.min;

                this.slider_rms_release.Maximum = CurrxoverViewData.LimParam.RMSRelease.max;
                this.slider_rms_release.Value = CurrxoverViewData.LimParam.RMSRelease.Value;//double
                this.slider_rms_release.Minimum = CurrxoverViewData.LimParam.RMSRelease.min;

                this.slider_rms_thres.Maximum = CurrxoverViewData.LimParam.RMSThresHold.max;
                this.slider_rms_thres.Value = CurrxoverViewData.LimParam.RMSThresHold.Value;
                this.slider_rms_thres.Minimum = CurrxoverViewData.LimParam.RMSThresHold.min;

                BindParam();
                // Called directly because filling the controls does not raise model notifications;
                // this draws the diagram and sets the combo boxes.
                XOVERParam_Changed(null, null);
                this.lbl_latency_time.Content = GetStringFarmat(CurrxoverViewData.XoverParam.Fir_ByPass.Value ? CurrxoverViewData.XoverParam.Fir_Latency.Value : 0, 2, 2);
                lbl_tap_Count.Content = FirFileTapsList[Chnindex];
                txt_fir_filename.Text = FirFileNameList[Chnindex];
                // Cleared last, so link propagation resumes only after every control holds the new
                // channel's values.
                IsInitParamter = false;
            }
        }
        /// <summary>
        /// Removes this view's handlers from the current record so the BindParam call that follows
        /// does not attach them twice.
        /// </summary>
        private void UnBindParam()
        {
            this.CurrxoverViewData.XoverParam.ByPass.PropertyChanged -= XOVERParam_Changed;

            this.CurrxoverViewData.XoverParam.HighCorner.ByPass.PropertyChanged -= XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.HighCorner.Freq.PropertyChanged -= XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.HighCorner.FType.PropertyChanged -= XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.HighCorner.FOrder.PropertyChanged -= XOVERParam_Changed;

            this.CurrxoverViewData.XoverParam.LowCorner.ByPass.PropertyChanged -= XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.LowCorner.Freq.PropertyChanged -= XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.LowCorner.FType.PropertyChanged -= XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.LowCorner.FOrder.PropertyChanged -= XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.Fir_ByPass.PropertyChanged -= Xover_Changed;

            this.CurrxoverViewData.DelayParam.USec.PropertyChanged -= Xover_Changed;

            this.CurrxoverViewData.LimParam.RMSAttack.PropertyChanged -= Xover_Changed;
            this.CurrxoverViewData.LimParam.RMSRelease.PropertyChanged -= Xover_Changed;
            this.CurrxoverViewData.LimParam.RMSThresHold.PropertyChanged -= Xover_Changed;
            this.CurrxoverViewData.LimParam.LThresHold.PropertyChanged -= Xover_Changed;
            this.CurrxoverViewData.LimParam.LRelease.PropertyChanged -= Xover_Changed;
            this.CurrxoverViewData.LimParam.Bypass.PropertyChanged -= Xover_Changed;
            this.CurrxoverViewData.LimParam.RMSBypass.PropertyChanged -= Xover_Changed;

        }
        /// <summary>
        /// Corner-filter values are routed to XOVERParam_Changed, which redraws the diagram; delay,
        /// limiter and FIR bypass values are routed to Xover_Changed, which refreshes the controls.
        /// </summary>
        private void BindParam()
        {
            this.CurrxoverViewData.XoverParam.ByPass.PropertyChanged += XOVERParam_Changed;

            this.CurrxoverViewData.XoverParam.HighCorner.ByPass.PropertyChanged += XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.HighCorner.Freq.PropertyChanged += XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.HighCorner.FType.PropertyChanged += XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.HighCorner.FOrder.PropertyChanged += XOVERParam_Changed;

            this.CurrxoverViewData.XoverParam.LowCorner.ByPass.PropertyChanged += XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.LowCorner.Freq.PropertyChanged += XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.LowCorner.FType.PropertyChanged += XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.LowCorner.FOrder.PropertyChanged += XOVERParam_Changed;
            this.CurrxoverViewData.XoverParam.Fir_ByPass.PropertyChanged += Xover_Changed;

            this.CurrxoverViewData.DelayParam.USec.PropertyChanged += Xover_Changed;

            this.CurrxoverViewData.LimParam.RMSAttack.PropertyChanged += Xover_Changed;
            this.CurrxoverViewData.LimParam.RMSRelease.PropertyChanged += Xover_Changed;
            this.CurrxoverViewData.LimParam.RMSThresHold.PropertyChanged += Xover_Changed;
            this.CurrxoverViewData.LimParam.LThresHold.PropertyChanged += Xover_Changed;
            this.CurrxoverViewData.LimParam.LRelease.PropertyChanged += Xover_Changed;
            this.CurrxoverViewData.LimParam.Bypass.PropertyChanged += Xover_Changed;
            this.CurrxoverViewData.LimParam.RMSBypass.PropertyChanged += Xover_Changed;

        }
        /// <summary>
        /// Copies delay and limiter values from the model into the sliders and boxes, then, when
        /// two or more outputs are linked and the current channel is one of them, raises the link
        /// event with the current record.
        /// </summary>
        public void Xover_Changed(object sender, EventArgs args)
        {
            slider_delay.Value = CurrxoverViewData.DelayParam.USec.Value;
            slider_peak_decay.Value = CurrxoverViewData.LimParam.LRelease.Value;
            slider_peak_thres.Value = CurrxoverViewData.LimParam.LThresHold.Value;
            slider_rms_attack.Value = CurrxoverViewData.LimParam.RMSAttack.Value;
            slider_rms_release.Value = CurrxoverViewData.LimParam.RMSRelease.Value;
            slider_rms_thres.Value = CurrxoverViewData.LimParam.RMSThresHold.Value;
            chk_PEAK_Bypass.IsChecked = CurrxoverViewData.LimParam.Bypass.Value;
            chk_RMS_Bypass.IsChecked = CurrxoverViewData.LimParam.RMSBypass.Value;
            if (LinkParameter != null)
            {
                if (AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                {

                    if (LinkParameter.outputLink[Chnindex])
                    {
                        LinkParameter.LinkEventHandle?.Invoke(CurrxoverViewData, null);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the crossover display from the current record. The bypass boxes show the
        /// inverse of the model flags, the combo boxes are set by SetCombox, and the diagram takes
        /// filter type, frequency, order and bypass for each corner. The same link propagation as
        /// Xover_Changed follows.
        /// </summary>
        public void XOVERParam_Changed(object sender, EventArgs args)
        {
            chk_high_bypass.IsChecked = !CurrxoverViewData.XoverParam.HighCorner.ByPass.Value;
            chk_low_bypass.IsChecked = !CurrxoverViewData.XoverParam.LowCorner.ByPass.Value;
            this.dsp_xover.Sample_rate = xover_sample_rate;
            this.dsp_xover.AllBypass = !CurrxoverViewData.XoverParam.ByPass.Value;
            SetCombox();
            // Type index 0 maps to Butterworth, 1 to Bessel and 2 to Linkwitz-Riley; any other
            // index leaves the diagram's previous type in place.
            switch (cbox_LType.SelectedIndex)
            {
                case 0:
                    this.dsp_xover.LFilterType = XoverDiagram.FilterType.Butterworth;
                    break;
                case 1:
                    this.dsp_xover.LFilterType = XoverDiagram.FilterType.Bessel;
                    break;
                case 2:
                    this.dsp_xover.LFilterType = XoverDiagram.FilterType.LinkwitzRiley;
                    break;
            }
            this.dsp_xover.LowFrep = CurrxoverViewData.XoverParam.LowCorner.Freq.Value;
            // The diagram receives order plus one, so slope index 1, which is order 3, is drawn
            // with 4.
            this.dsp_xover.LowOct = CurrxoverViewData.XoverParam.LowCorner.FOrder.Value + 1;
            this.dsp_xover.LBypass = chk_low_bypass.IsChecked.Value;
            switch (cbox_HType.SelectedIndex)
            {
                case 0:
                    this.dsp_xover.HFilterType = XoverDiagram.FilterType.Butterworth;
                    break;
                case 1:
                    this.dsp_xover.HFilterType = XoverDiagram.FilterType.Bessel;
                    break;
                case 2:
                    this.dsp_xover.HFilterType = XoverDiagram.FilterType.LinkwitzRiley;
                    break;
            }
            this.dsp_xover.HighFrep = CurrxoverViewData.XoverParam.HighCorner.Freq.Value;
            this.dsp_xover.HighOct = CurrxoverViewData.XoverParam.HighCorner.FOrder.Value + 1;
            this.dsp_xover.HBypass = chk_high_bypass.IsChecked.Value;
            if (LinkParameter != null)
            {
                if (AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
                {

                    if (LinkParameter.outputLink[Chnindex])
                    {
                        LinkParameter.LinkEventHandle?.Invoke(CurrxoverViewData, null);
                    }
                }
            }

        }


        /// <summary>
        /// Writes every slider and the four combo boxes from the model while _settingCombox is set,
        /// so the selection handlers ignore these changes. Setting slider values here still raises
        /// ValueChanged, which may write the same values back to the model.
        /// </summary>
        private void SetCombox()
        {
            _settingCombox = true;
            this.slider_peak_decay.Value = CurrxoverViewData.LimParam.LRelease.Value;
            this.slider_peak_thres.Value = CurrxoverViewData.LimParam.LThresHold.Value;
            this.slider_rms_attack.Value = CurrxoverViewData.LimParam.RMSAttack.Value;
            this.slider_rms_release.Value = CurrxoverViewData.LimParam.RMSRelease.Value;
            this.slider_rms_thres.Value = CurrxoverViewData.LimParam.RMSThresHold.Value;
            this.slider_delay.Value = CurrxoverViewData.DelayParam.USec.Value;
            this.slider_Hfreq.Value = CurrxoverViewData.XoverParam.HighCorner.Freq.Value;
            this.slider_Lfreq.Value = CurrxoverViewData.XoverParam.LowCorner.Freq.Value;
            this.txt_delay.Value = CurrxoverViewData.DelayParam.USec.Value;
            
            // FType 3 is shown as type index 0 with no slope selected (index -1); any other type
            // is shown as stored, with slope index (order - 1) / 2, so order 5 gives 2.
            if (CurrxoverViewData.XoverParam.HighCorner.FType.Value == 3)
            {
                this.cbox_HType.SelectedIndex = 0;
                this.cbox_HSolpe.SelectedIndex = -1;
            }
            else
            {
                this.cbox_HType.SelectedIndex = CurrxoverViewData.XoverParam.HighCorner.FType.Value;
                this.cbox_HSolpe.SelectedIndex = (CurrxoverViewData.XoverParam.HighCorner.FOrder.Value - 1) / 2;
            }
            if (CurrxoverViewData.XoverParam.LowCorner.FType.Value == 3)
            {
                this.cbox_LType.SelectedIndex = 0;
                this.cbox_LSolpe.SelectedIndex = -1;
            }
            else
            {
                this.cbox_LType.SelectedIndex = CurrxoverViewData.XoverParam.LowCorner.FType.Value;
                this.cbox_LSolpe.SelectedIndex = (CurrxoverViewData.XoverParam.LowCorner.FOrder.Value - 1) / 2;
            }
            _settingCombox = false;
        }

        /// <summary>
        /// While the impulse view is off, this radio chooses between the magnitude and phase plots;
        /// the latency-removal box is shown only for the phase plot.
        /// </summary>
        private void Rad_Freq_Checked(object sender, RoutedEventArgs e)
        {

            if (!rad_impulse.IsChecked.Value)
            {
                if (rad_Freq.IsChecked.Value)
                {
                    firMagnitude1.Visibility = Visibility.Visible;
                    firPhans1.Visibility = Visibility.Collapsed;
                }
                else
                {
                    firMagnitude1.Visibility = Visibility.Collapsed;
                    firPhans1.Visibility = Visibility.Visible;
                }
            }
            chk_removefir_latency.Visibility = rad_Freq.IsChecked.Value ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// The impulse plot takes the place of both the magnitude and phase plots; turning it off
        /// restores whichever one rad_Freq selects.
        /// </summary>
        private void Rad_impulse_Checked(object sender, RoutedEventArgs e)
        {
            firImpulse1.Visibility = rad_impulse.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            if (!rad_impulse.IsChecked.Value)
            {
                if (rad_Freq.IsChecked.Value)
                {
                    firMagnitude1.Visibility = Visibility.Visible;
                    firPhans1.Visibility = Visibility.Collapsed;
                }
                else
                {
                    firMagnitude1.Visibility = Visibility.Collapsed;
                    firPhans1.Visibility = Visibility.Visible;
                }
            }
            else
            {
                firMagnitude1.Visibility = Visibility.Collapsed;
                firPhans1.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The phase plot type combines two radio groups, wrapped or unwrapped and log or linear;
        /// if no pair is checked the type stays as it was.
        /// </summary>
        private void RadioButton_Phase_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // 组合条件统一处理
            if (rad_wrapped.IsChecked.Value && rad_log.IsChecked.Value)
            {
                firPhans1.PhaseType = FirPhans.phaseType.WrappedLog;
            }
            else if (rad_wrapped.IsChecked.Value && rad_linear.IsChecked.Value)
            {
                firPhans1.PhaseType = FirPhans.phaseType.WrappedLine;
            }
            else if (rad_unwrapped.IsChecked.Value && rad_log.IsChecked.Value)
            {
                firPhans1.PhaseType = FirPhans.phaseType.UnwarppedLog;
            }
            else if (rad_unwrapped.IsChecked.Value && rad_linear.IsChecked.Value)
            {
                firPhans1.PhaseType = FirPhans.phaseType.UnwrappedLine;
            }
        }



        /// <summary>
        /// Downloads the imported coefficients for the selected channel, recomputes the channel's
        /// FIR latency, and clears the pending file name so closing the panel no longer asks. It
        /// does nothing when no coefficients are loaded.
        /// </summary>
        private void Button_dwon_Click(object sender, MouseButtonEventArgs e)
        {
            if (fir_data == null || fir_data.Length == 0)
            {
                return;
            }
            DownLoadFir(fir_data);
            SetXoverFirLatencyTime();
            FirFileName = string.Empty;
        }
        /// <summary>
        /// Packs the coefficients into the FIR command payload for the selected channel. It takes
        /// the bypass flag from the check box and the tap count from the number of coefficients,
        /// and sets input_or_output to 1. The description holds at most the first 20 bytes of the
        /// file name encoded with Encoding_gb2312. Only the first 512 coefficients are written, and
        /// DataPack.ToBytes serialises the struct for DownLoadXoverFir.
        /// </summary>
        private void DownLoadFir(string[] fir_data)
        {
            firdata = new byte[2048];
            WpfApp.NetData.Protocal.fir_file_cmd_payload fir_Control_Cmd_Payload = new WpfApp.NetData.Protocal.fir_file_cmd_payload(0);
            fir_Control_Cmd_Payload.bypass = Convert.ToByte(chk_FirBypass.IsChecked.Value ? 1 : 0);
            fir_Control_Cmd_Payload.channel = Convert.ToByte(Chnindex);
            fir_Control_Cmd_Payload.input_or_output = Convert.ToByte(1);
            fir_Control_Cmd_Payload.Taps = Convert.ToInt16(fir_data.Length);
            byte[] temp_firNameBytes = GetEncodingStringToByte(Encoding_gb2312, FirFileName);
            Array.ConstrainedCopy(temp_firNameBytes, 0, fir_Control_Cmd_Payload.description, 0, temp_firNameBytes.Length > 20 ? 20 : temp_firNameBytes.Length);
            for (int i = 0; i < fir_data.Length; i++)
            {
                if (i < 512)
                {
                    // Exponent notation is parsed as decimal first, which accepts the exponent,
                    // and its plain-text form is then parsed as float: "1.5E-05" becomes
                    // "0.000015" and then 1.5e-5f.
                    if (fir_data[i].Contains("E") || fir_data[i].Contains("e"))
                    {
                        fir_Control_Cmd_Payload.fir_data[i] = float.Parse(decimal.Parse(fir_data[i], NumberStyles.Float).ToString());
                    }
                    else
                    {
                        fir_Control_Cmd_Payload.fir_data[i] = float.Parse(fir_data[i]);
                    }
                }
            }
            byte[] Cmd_Bytes = Tiger.bas.Core.DataPack.ToBytes(fir_Control_Cmd_Payload);
            DownLoadXoverFir?.Invoke(Cmd_Bytes, null);
        }
        /// <summary>
        /// Turns a float into four big-endian bytes of a signed value with 24 fraction bits. The
        /// value is scaled by 2^24 and offset by -2^31, and flipping the top bit of the high byte
        /// removes the offset. For 1.0 the result is 01 00 00 00; for -0.5 it is FF 80 00 00.
        /// </summary>
        byte[] To824(float param_dec)
        {
            byte[] temp_param = new byte[4];
            long temp_value = (long)(param_dec * 16777216) - 2147483648;
            temp_param[3] = (byte)(temp_value);
            temp_param[2] = (byte)(temp_value >> 8);
            temp_param[1] = (byte)(temp_value >> 16);

            // 这样负数才会正确
            temp_param[0] = (byte)((temp_value >> 24));
            temp_param[0] = (byte)(temp_param[0] ^ 0x80);
            return temp_param;
        }
        /// <summary>
        /// The device's reply is expected to arrive through DevManager_FirFileEventHandle.
        /// </summary>
        private void Button_upload_Click(object sender, MouseButtonEventArgs e)
        {
            UploadFirData?.Invoke(Chnindex, null);
        }

        /// <summary>
        /// Imports coefficients from a text file. CRLF, LF, spaces, ASCII and full-width semicolons
        /// and full-width commas all become commas, and empty entries are dropped, so "0.1
        /// 0.2\r\n0.3;" gives three values. More than 512 values, or any entry that does not parse
        /// as a double, shows an error and keeps the previous data.
        /// </summary>
        private void Btn_import_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = ".txt|*.txt";
            if (openFileDialog.ShowDialog() == true && openFileDialog.FileName.EndsWith(".txt"))
            {
                FileStream fileStream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);
                StreamReader reader = new StreamReader(fileStream);
                string txtdata = reader.ReadToEnd();
                reader.Close();
                fileStream.Close();
                if (txtdata.Contains("\r\n"))
                {
                    // Replaced before the lone "\n", so a CRLF pair becomes one separator and
                    // leaves no stray carriage return.
                    txtdata = txtdata.Replace("\r\n", ",");
                }
                if (txtdata.Contains(" "))
                {
                    txtdata = txtdata.Replace(" ", ",");
                }
                if (txtdata.Contains(";"))
                {
                    txtdata = txtdata.Replace(";", ",");

                }
                if (txtdata.Contains("；"))
                {
                    txtdata = txtdata.Replace("；", ",");

                }
                if (txtdata.Contains("，"))
                {
                    txtdata = txtdata.Replace("，", ",");

                }
                if (txtdata.Contains("\n"))
                {
                    txtdata = txtdata.Replace("\n", ",");
                }
                ArrayList arrayList = new ArrayList(txtdata.Split(','));
                // Walks backwards so removing an entry does not shift the indexes still to be
                // checked.
                for (int i = arrayList.Count - 1; i >= 0; i--)
                {
                    if (string.IsNullOrEmpty((string)arrayList[i]))
                    {
                        arrayList.RemoveAt(i);
                    }
                }
                string[] ReplaceArray = (string[])arrayList.ToArray(typeof(string));
               

                if (ReplaceArray.Length > 512)
                {

                    MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.FirDataError[LanguageConfig.LangCode], true);
                    return;
                }
                string[] import_data = new string[ReplaceArray.Length];
                for (int i = 0; i < import_data.Length; i++)
                {
                    double ref_value = 0.0;
                    if (!double.TryParse(ReplaceArray[i], out ref_value))
                    {
                        MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.FirDataError[LanguageConfig.LangCode], true);
                        return;
                    }
                    if (i < ReplaceArray.Length)
                    {
                        import_data[i] = ReplaceArray[i];
                    }
                    else
                    {
                        import_data[i] = "0";
                    }
                }
                // The entries are kept as the original text, not the parsed doubles, so
                // DownLoadFir parses them again when packing.
                fir_data = import_data;
                // SafeFileName has no directory, so only the bare name goes into the payload
                // description.
                FirFileName = openFileDialog.SafeFileName;
                firImpulse1.PonitList = fir_data;
                firMagnitude1.PonitList = fir_data;
                firPhans1.PonitList = fir_data;
            }
        }
        /// <summary>
        /// Estimates FIR latency from the position of the largest coefficient: latency equals index
        /// divided by 48, times 100, rounded. A peak at index 96 gives 200, and one at index 10
        /// gives 20.83, stored as 21. If no coefficient is above zero the index stays 0. The value
        /// is stored on the current channel and copied to every linked output when two or more are
        /// linked and this channel is one of them.
        /// </summary>
        private UInt16 SetXoverFirLatencyTime()
        {
            int max_index = 0;
            float max_value = 0;
            for (int i = 0; i < fir_data.Length; i++)
            {
                if (float.Parse(fir_data[i]) > max_value)
                {
                    max_value = float.Parse(fir_data[i]);
                    max_index = i;
                }
            }
            txt_fir_filename.Text = FirFileNameList[Chnindex];
            lbl_tap_Count.Content = FirFileTapsList[Chnindex];
            UInt16 time = Convert.ToUInt16(max_index / 48.0f * 100);
            this.CurrxoverViewData.XoverParam.Fir_Latency.Value = time;
            // Reads LinkParameter.outputLink without a null check, so LinkParameter must be
            // assigned before this runs.
            if (AddDeviceParameter.IsHaveLink(LinkParameter.outputLink).Count > 1)
            {

                if (LinkParameter.outputLink[CurrxoverViewData.ChanNumber])
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (LinkParameter.outputLink[i])
                        {
                            XoverViewDatas[i].XoverParam.Fir_Latency.Value = time;
                        }
                    }
                }
            }
            return time;
        }
        /// <summary>
        /// Rebuilds a coefficient file that the device sends in chunks for this device's IP. With
        /// ack_flag 0 a data chunk is checked against the announced size and copied at its
        /// position; the last chunk turns the buffer into a FIR payload, updates the channel's
        /// cached name and taps, and refreshes the panel if that channel is selected. Flag 1 shows
        /// a failure message and flag 2 is ignored. Any exception is logged.
        /// </summary>
        public void DevManager_FirFileEventHandle(object sender, EventArgs e)
        {
            try
            {
                PackData pg = (PackData)sender;
                if (pg.IP.ToString() != IP.ToString())
                {
                    return;
                }
                file_send_cmd_payload file_Send_Cmd_Payload = (file_send_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(pg.DataMsg, typeof(file_send_cmd_payload));
                long fileSize = file_Send_Cmd_Payload.file_size;
                long filePosition = file_Send_Cmd_Payload.file_position;
                long validDataLen = file_Send_Cmd_Payload.valid_data_len;
                if (file_Send_Cmd_Payload.ack_flag == 0)
                {
                    // Chunk bounds are checked before any copy: size within int range,
                    // non-negative position and length, length within the chunk's buffer, and
                    // position plus length within the file.
                    if (file_Send_Cmd_Payload.file_data == null || fileSize < 0 || fileSize > int.MaxValue
                        || filePosition < 0 || validDataLen < 0
                        || validDataLen > file_Send_Cmd_Payload.file_data.Length
                        || filePosition + validDataLen > fileSize)
                    {
                        PLogs.Error("DevManager_FirFileEventHandle", "file packet out of range");
                        return;
                    }
                    // A new buffer is allocated for the first chunk or when the announced size
                    // changes, so chunks of one file share a buffer.
                    if (RecfirData == null || RecfirData.Length != fileSize)
                    {
                        RecfirData = new byte[fileSize];
                    }
                }
                switch (file_Send_Cmd_Payload.ack_flag)
                {
                    case 0:
                        // A chunk is the last one when it reaches the end of the file. For a
                        // 2100-byte file in 1024-byte chunks, positions 0 and 1024 are copied as
                        // middle chunks, and position 2048 with 52 valid bytes completes it.
                        if (file_Send_Cmd_Payload.file_position + file_Send_Cmd_Payload.valid_data_len < file_Send_Cmd_Payload.file_size)
                        {
                            // Middle chunks copy the whole chunk buffer, cut at the end of the
                            // file, rather than the valid length.
                            int copyLen = (int)Math.Min(file_Send_Cmd_Payload.file_data.Length, fileSize - filePosition);
                            Array.ConstrainedCopy(file_Send_Cmd_Payload.file_data, 0, RecfirData, (int)filePosition, copyLen);
                        }
                        else
                        {
                            Array.ConstrainedCopy(file_Send_Cmd_Payload.file_data, 0, RecfirData, (int)file_Send_Cmd_Payload.file_position, (int)file_Send_Cmd_Payload.valid_data_len);
                            fir_file_cmd_payload fir_Control_Cmd_Payload = (fir_file_cmd_payload)Tiger.bas.Core.DataPack.ToStruct(RecfirData, typeof(fir_file_cmd_payload));
                            GetFirFile?.Invoke(fir_Control_Cmd_Payload, null);
                            // Only channels 0 to 3 update the cached name and tap lists, which
                            // have four entries.
                            if (fir_Control_Cmd_Payload.channel < 4)
                            {
                                FirFileNameList[fir_Control_Cmd_Payload.channel] = GetEncodingByteToString(Encoding_gb2312, fir_Control_Cmd_Payload.description);
                                FirFileTapsList[fir_Control_Cmd_Payload.channel] = fir_Control_Cmd_Payload.Taps.ToString();
                            }

                            if (Chnindex == fir_Control_Cmd_Payload.channel)
                            {
                                txt_fir_filename.Text = GetEncodingByteToString(Encoding_gb2312, fir_Control_Cmd_Payload.description);
                                this.SetFIRView(fir_Control_Cmd_Payload);
                                // The buffer is dropped only when the received channel is the
                                // selected one; otherwise it stays allocated and is reused when a
                                // file of the same size arrives.
                                RecfirData = null;
                            }
                        }
                        break;
                    case 1:

                        MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode], LanguageConfig.ExecuteFail[LanguageConfig.LangCode], true);

                        break;
                    case 2:
                        break;
                }

            }
            catch (Exception exp)
            {
                PLogs.Error("DevManager_FirFileEventHandle", exp.ToString());
            }
        }

        /// <summary>
        /// Shows a received payload: the float coefficients are converted to text, fed to the
        /// impulse, magnitude and phase plots, and used to recompute the current channel's FIR
        /// latency.
        /// </summary>
        public void SetFIRView(fir_file_cmd_payload fir_Control_Cmd_Payload)
        {
            float[] fir_floatData = fir_Control_Cmd_Payload.fir_data;
            fir_data = new string[fir_floatData.Length];
            for (int i = 0; i < fir_floatData.Length; i++)
            {
                fir_data[i] = fir_floatData[i].ToString();
            }
            firImpulse1.PonitList = fir_data;
            firMagnitude1.PonitList = fir_data;
            firPhans1.PonitList = fir_data;
            SetXoverFirLatencyTime();
        }
        /// <summary>
        /// Reverses To824. It joins four big-endian bytes, flips the sign bit, adds 2^31, truncates
        /// to int and divides by 2^24, so 01 00 00 00 reads as 1.0 and FF 80 00 00 as -0.5.
        /// </summary>
        public float To824_Read(byte[] param_hex)
        {
            long f1 = 0x000000;
            long f2 = 0x000000;
            long value = (param_hex[3] | (param_hex[2] << 8) | (param_hex[1] << 16) | (param_hex[0] << 24)) ^ 0x80000000;
            f1 = -2147483648;
            long newValue = value - f1;
            f2 = 16777216;
            float f = (int)newValue / (float)f2;
            return f;
        }

        /// <summary>
        /// Receives link events and pastes the sender's settings into every linked channel,
        /// including the sender's own channel if linked. The device model's IsSendToDevice flag is
        /// false during the loop and set true afterwards. Events raised during a reload, or with a
        /// sender that is not an XoverViewData, are ignored.
        /// </summary>
        private void Link_EventHandle(object sender, EventArgs e)
        {
            try
            {
                if (LinkParameter != null)
                {
                    if (IsInitParamter)
                    {
                        return;
                    }
                    if (sender is XoverViewData)
                    {
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                        {
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                        }
                        XoverViewData LimView = (XoverViewData)sender;
                        for (int i = 0; i < LinkParameter.outputLink.Count; i++)
                        {
                            if (LinkParameter.outputLink[i])
                            {
                                XoverViewDatas[i].Paste(LimView);
                            }
                        }
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                        {
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                        }
                    }


                }
            }
            catch
            {
                // On failure, sending is turned back on only for an online device, and
                // IsInitParamter is cleared.
                if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                {
                    if (AddDeviceParameter.MainViewModelList[IP].IsOnline == true)
                    {
                        AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                    }
                }
                IsInitParamter = false;
            }

        }

    }
}
