/*
 * Binds one input channel's strip (gain slider and text box, mute and invert toggles, level meter,
 * comp and clip lamps) to an InputViewData model, writing control changes into the model and
 * mirroring model changes back into the controls. The InputViewData setter loads ranges and values
 * first and then moves PropertyChanged subscriptions from the old model to the new one. When
 * LinkParameter marks this channel as linked and IsHaveLink reports more than one entry, each
 * gain, mute or invert change raises LinkEventHandle with this model. Every view whose own link
 * flag is set then copies those three values. A GroupParameter can push group mute and invert into
 * the channel and show the group gain. Around those copies, the IsSendToDevice flag of the
 * MainViewModelList entry for IP is cleared and then set again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Configuration;
using WpfApp.HelpParamter;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// InputView.xaml 的交互逻辑
    /// </summary>
    public partial class InputView : BaseView
    {
        /// <summary>
        /// SysConfig.LanguageChanged is static, so after the constructor runs the event holds a
        /// delegate that references this view.
        /// </summary>
        public InputView()
        {
            InitializeComponent();
            chk_invert.Checked += Chk_invert_Checked;
            chk_invert.Unchecked += Chk_invert_Checked;
            chk_mute.Checked += Chk_mute_Checked;
            chk_mute.Unchecked += Chk_mute_Checked;
            slider_gain.ValueChanged += Slider_gain_ValueChanged;
            txt_gain.PreviewKeyDown += Txt_gain_PreviewKeyDown;
            SysConfig.LanguageChanged -= SysConfig_LangugeChanged;
            SysConfig.LanguageChanged += SysConfig_LangugeChanged;
            slider_gain.ThumbDoubleClick += Slider_gain_ThumbDoubleClick;
        }

        private void Slider_gain_ThumbDoubleClick(object sender, EventArgs e)
        {
            // Resetting to 0 goes through Slider_gain_ValueChanged, so the model gain and the text
            // box follow.
            slider_gain.Value = 0;
        }

        private void SysConfig_LangugeChanged(object sender, EventArgs e)
        {
            GetChnName();
        }

        private void Txt_gain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Typed gain text is applied only when Enter is pressed; the slider and model are
                // updated through AddDeviceParameter.GetSliderValue.
                AddDeviceParameter.GetSliderValue(slider_gain, txt_gain, 1);
            }
        }
        public LinkParameter _LinkParameter;
        public LinkParameter LinkParameter
        {
            get { return _LinkParameter; }
            set
            {
                // Link_EventHandle is removed before it is added, so assigning the same
                // LinkParameter again leaves a single handler on it.
                _LinkParameter = value;
                if (_LinkParameter != null)
                {
                    _LinkParameter.LinkEventHandle -= Link_EventHandle;
                    _LinkParameter.LinkEventHandle += Link_EventHandle;
                }

            }
        }
        private int _Chnindex;
        public int ChnIndex
        {
            get
            {
                return _Chnindex;
            }
            set
            {
                _Chnindex = value;
                // The mute caption is looked up by channel index, so it is refreshed whenever the
                // index changes.
                GetChnName();
            }
        }

        private GroupParameter _GroupParameter;
        public GroupParameter GroupParameter
        {
            get { return _GroupParameter; }
            set
            {
                // Handlers are detached from the previous group before the new one is stored, so a
                // replaced group no longer drives this view.
                if (_GroupParameter != null)
                {
                    _GroupParameter.GroupInvert_PropertyChanged -= GroupInvert_PropertyChanged;
                    _GroupParameter.GroupMute_PropertyChanged -= GroupMute_PropertyChanged;
                    _GroupParameter.GroupChan_PropertyChanged -= GroupChanGain_PropertyChanged;
                }
                _GroupParameter = value;
                if (_GroupParameter != null)
                {
                    // With no entry for IP, the setter returns with the handlers already detached
                    // and lbl_groupGain's visibility left as it was.
                    if (_GroupParameter.InputChnnGroup.ContainsKey(IP) == false) return;
                    // The per-device flags are indexed by ChnIndex, so ChnIndex must be set and in
                    // range before this setter runs.
                    bool IsHaveGroup = _GroupParameter.InputChnnGroup[IP][ChnIndex];
                    lbl_groupGain.Visibility = IsHaveGroup == true ? Visibility.Visible : Visibility.Collapsed;
                    if (IsHaveGroup == true)
                    {
                        _GroupParameter.GroupInvert_PropertyChanged += GroupInvert_PropertyChanged;
                        _GroupParameter.GroupMute_PropertyChanged += GroupMute_PropertyChanged;
                        _GroupParameter.GroupChan_PropertyChanged += GroupChanGain_PropertyChanged;
                        lbl_groupGain.Content = AddDeviceParameter.GetStringFarmat(_GroupParameter.inputViewData.ChanGain.Value, 1, 0);
                    }
                }
                else
                {
                    // Hidden keeps the label's layout space, while the Collapsed state used above
                    // releases it.
                    lbl_groupGain.Visibility = Visibility.Hidden;
                }
            }
        }
        private void GroupMute_PropertyChanged(object sender, EventArgs e)
        {
            if (GroupParameter.InputChnnGroup.ContainsKey(IP) == false) return;
            if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                // The group mute is copied while IsSendToDevice is false for this device, and the
                // flag is set to true afterwards whatever it was before.
                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                // A value is copied only when this channel belongs to the group and the group is
                // on the input side.
                if (GroupParameter.InputChnnGroup[IP][ChnIndex] == true && GroupParameter.InOrOut == GroupParameter.inOrout.In)
                {
                    InputViewData.Mute.Value = GroupParameter.inputViewData.Mute.Value;
                }
                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
            }
        }
        /// <summary>
        /// A group gain change only refreshes the label; the channel's own ChanGain is left
        /// untouched and IsSendToDevice is not toggled.
        /// </summary>
        private void GroupChanGain_PropertyChanged(object sender, EventArgs e)
        {
            if (GroupParameter.InputChnnGroup.ContainsKey(IP) == false) return;
            if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                if (GroupParameter.InputChnnGroup[IP][ChnIndex] == true && GroupParameter.InOrOut == GroupParameter.inOrout.In)
                {
                    lbl_groupGain.Content = AddDeviceParameter.GetStringFarmat(_GroupParameter.inputViewData.ChanGain.Value, 1, 0);
                }
            }
        }
        private void GroupInvert_PropertyChanged(object sender, EventArgs e)
        {
            if (GroupParameter.InputChnnGroup.ContainsKey(IP) == false) return;
            if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                if (GroupParameter.InputChnnGroup[IP][ChnIndex] == true && GroupParameter.InOrOut == GroupParameter.inOrout.In)
                {
                    InputViewData.Invert.Value = GroupParameter.inputViewData.Invert.Value;
                }
                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
            }
        }
        private void Slider_gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
            // ChanGain_PropertyChanged then writes the rounded value back to the slider, which
            // settles after one extra pass.
            InputViewData.ChanGain.Value = Convert.ToInt32(slider_gain.Value);
            txt_gain.Text = AddDeviceParameter.GetStringFarmat(Convert.ToInt32(InputViewData.ChanGain.Value), 1, 0);
        }
        private void Chk_mute_Checked(object sender, RoutedEventArgs e)
        {
            // The caption is refreshed first because it switches between the channel name and the
            // Mute text.
            GetChnName();
            InputViewData.Mute.Value = chk_mute.IsChecked.Value;
        }
        private void Chk_invert_Checked(object sender, RoutedEventArgs e)
        {
            // The toggle shows "-" when inverted and "+" otherwise.
            chk_invert.Content = chk_invert.IsChecked.Value ? "-" : "+";
            InputViewData.Invert.Value = chk_invert.IsChecked.Value;
        }
        private void GetChnName()
        {
            // An unmuted channel shows its name from InputName[ChnIndex]; a muted one shows the
            // Mute text for the current LangCode.
            if (chk_mute.IsChecked.Value == false)
            {
                chk_mute.Content = AddDeviceParameter.InputName[ChnIndex];
            }
            else
            {
                chk_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            }
        }
        private InputViewData _InputViewData;

        public InputViewData InputViewData
        {
            get { return _InputViewData; }
            set
            {
                if (_InputViewData != null)
                {
                    // All six handlers are removed from the outgoing model, so it no longer
                    // updates this view.
                    _InputViewData.ChanGain.PropertyChanged -= ChanGain_PropertyChanged;
                    _InputViewData.Mute.PropertyChanged -= Mute_PropertyChanged;
                    _InputViewData.Invert.PropertyChanged -= Invert_PropertyChanged;
                    _InputViewData.MeterValue.PropertyChanged -= MeterValue_PropertyChanged;
                    _InputViewData.CompState.PropertyChanged -= CompState_PropertyChanged;
                    _InputViewData.Clip.PropertyChanged -= Clip_PropertyChanged;
                }
                _InputViewData = value;
                if (_InputViewData != null)
                {
                    slider_gain.Maximum = _InputViewData.ChanGain.max;
                    slider_gain.Minimum = _InputViewData.ChanGain.min;
                    // Setting the slider and the two toggles fires this view's own control
                    // handlers, which write the rounded gain, invert and mute back into the new
                    // model. Because the model handlers are attached only afterwards, this load
                    // raises no link events.
                    slider_gain.Value = _InputViewData.ChanGain.Value;
                    pro_level.Maximum = _InputViewData.MeterValue.max;
                    pro_level.Minimum = _InputViewData.MeterValue.min;
                    pro_level.Value = _InputViewData.MeterValue.Value;

                    txt_gain.Text = AddDeviceParameter.GetStringFarmat(Convert.ToInt32(_InputViewData.ChanGain.Value), 1, 0);
                    chk_invert.IsChecked = _InputViewData.Invert.Value;
                    chk_mute.IsChecked = _InputViewData.Mute.Value;

                    _InputViewData.ChanGain.PropertyChanged += ChanGain_PropertyChanged;
                    _InputViewData.Mute.PropertyChanged += Mute_PropertyChanged;
                    _InputViewData.Invert.PropertyChanged += Invert_PropertyChanged;
                    _InputViewData.MeterValue.PropertyChanged += MeterValue_PropertyChanged;
                    _InputViewData.CompState.PropertyChanged += CompState_PropertyChanged;
                    _InputViewData.Clip.PropertyChanged += Clip_PropertyChanged;
                }
            }

        }

        private void CompState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A CompState of 0 gives the neutral background; any other value turns the lamp
            // yellow. A new brush is built on each change.
            bor_comp.Background = InputViewData.CompState.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;
        }

        private void Clip_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Clip of 0 gives the neutral background; any other value turns the lamp red.
            bor_clip.Background = InputViewData.Clip.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Red;
        }

        private void MeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The meter range was fixed from MeterValue min and max when the model was assigned.
            pro_level.Value = InputViewData.MeterValue.Value;
        }

        private void Invert_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The checkbox is updated first. The link is raised only when more than one link entry
            // exists and this channel's own flag is set.
            chk_invert.IsChecked = _InputViewData.Invert.Value;
            if (LinkParameter == null) return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1)
            {
                if (LinkParameter.inputLink[ChnIndex] == true)
                {
                    // This view's model is sent as the sender; every subscribed view whose link
                    // flag is set copies from it in Link_EventHandle.
                    LinkParameter.LinkEventHandle?.Invoke(InputViewData, null);
                }
            }
        }
        private void Mute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This works like the invert case: mirror the value to the control, then raise the
            // link if this channel is linked.
            chk_mute.IsChecked = _InputViewData.Mute.Value;
            if (LinkParameter == null) return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1)
            {
                if (LinkParameter.inputLink[ChnIndex] == true)
                {
                    LinkParameter.LinkEventHandle?.Invoke(InputViewData, null);
                }
            }

        }
        private void ChanGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Setting the slider can re-enter Slider_gain_ValueChanged, which writes the rounded
            // slider value back to ChanGain.
            slider_gain.Value = _InputViewData.ChanGain.Value;
            if (LinkParameter == null) return;
            if (AddDeviceParameter.IsHaveLink(LinkParameter.inputLink).Count > 1)
            {
                if (LinkParameter.inputLink[ChnIndex] == true)
                {
                    LinkParameter.LinkEventHandle?.Invoke(InputViewData, null);
                }
            }
        }

        private void Link_EventHandle(object sender, EventArgs e)
        {
            try
            {
                if (LinkParameter != null)
                {
                    // Only a linked channel copies, and only from an InputViewData sender; gain,
                    // invert and mute are copied with IsSendToDevice cleared for this device.
                    if (LinkParameter.inputLink[ChnIndex] == true && sender is InputViewData inputViewData)
                    {
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP)) AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                        InputViewData.ChanGain.Value = inputViewData.ChanGain.Value;
                        InputViewData.Invert.Value = inputViewData.Invert.Value;
                        InputViewData.Mute.Value = inputViewData.Mute.Value;
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP)) AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                    }
                }
            }
            catch
            {
                // On any exception, IsSendToDevice is restored to true only if the device for IP
                // is online.
                if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                {
                    if (AddDeviceParameter.MainViewModelList[IP].IsOnline) AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                }
            }

        }
    }
}
