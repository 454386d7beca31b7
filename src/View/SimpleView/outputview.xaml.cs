/*
 * Implements the code-behind for one output channel strip: a mute toggle, a polarity toggle, a
 * gain slider with a text box, a level bar and limiter and clip indicators, all bound by hand to
 * an OutputViewData object. Assigning OutputViewData pushes its values into the controls and
 * subscribes to its change events, while control events write user edits back into it. Assigning
 * LinkParameter joins a shared event through which linked outputs copy gain, mute and polarity
 * from whichever one changed. Assigning GroupParameter makes a grouped channel follow the group's
 * mute and polarity and show the group gain. ChnIndex and IP should be set before GroupParameter,
 * because that setter reads both to find this channel's group membership.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Configuration;
using WpfApp.HelpParamter;

namespace WpfApp.View.SimpleView
{
    /// <summary>
    /// OutputView.xaml 的交互逻辑
    /// </summary>
    public partial class OutputView : BaseView
    {
        #region property


        /// <summary>
        /// Group this channel may follow; its handlers are attached only while this channel is
        /// marked as a member.
        /// </summary>
        private GroupParameter _GroupParameter;
        public GroupParameter GroupParameter
        {
            get { return _GroupParameter; }
            // Detaches from the previous group first, so replacing the group never leaves stale
            // handlers behind.
            set
            {
                if (_GroupParameter != null)
                {
                    _GroupParameter.GroupInvert_PropertyChanged -= GroupInvert_PropertyChanged;
                    _GroupParameter.GroupMute_PropertyChanged -= GroupMute_PropertyChanged;
                    _GroupParameter.GroupChan_PropertyChanged -= GroupChanGain_PropertyChanged;
                }

                _GroupParameter = value;
                if (_GroupParameter != null)
                {
                    // If this device has no entry in the group table, the method returns here. The
                    // group-gain label keeps whatever visibility it had, and no handlers are
                    // attached.
                    if (!_GroupParameter.OutputChnnGroup.ContainsKey(IP))
                    {
                        return;
                    }

                    // Membership flag for this device and zero-based channel; ChnIndex must be
                    // within the range of that device's flag list.
                    bool bflag = _GroupParameter.OutputChnnGroup[IP][ChnIndex];
                    lbl_groupGain.Visibility = bflag ? Visibility.Visible : Visibility.Collapsed;
                    if (bflag)
                    {
                        _GroupParameter.GroupInvert_PropertyChanged += GroupInvert_PropertyChanged;
                        _GroupParameter.GroupMute_PropertyChanged += GroupMute_PropertyChanged;
                        _GroupParameter.GroupChan_PropertyChanged += GroupChanGain_PropertyChanged;
                        lbl_groupGain.Content = AddDeviceParameter.GetStringFarmat(_GroupParameter.OutputViewData.ChanGain.Value, 1);
                    }
                }
                else
                {
                    lbl_groupGain.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Copies the group's mute onto this channel, but only for a member channel of an output
        /// group.
        /// </summary>
        private void GroupMute_PropertyChanged(object sender, EventArgs e)
        {
            if (GroupParameter.OutputChnnGroup.ContainsKey(IP) && AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                // The device's IsSendToDevice flag is cleared while the value is copied and then
                // set back to true. It ends up true even if it was false before the event.
                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                if (GroupParameter.OutputChnnGroup[IP][ChnIndex] && GroupParameter.InOrOut == GroupParameter.inOrout.Out)
                {
                    OutputViewData.Mute.Value = GroupParameter.OutputViewData.Mute.Value;
                }

                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
            }
        }

        /// <summary>
        /// Unlike mute and polarity, the group gain is only displayed in lbl_groupGain. This
        /// channel's own ChanGain is left unchanged.
        /// </summary>
        private void GroupChanGain_PropertyChanged(object sender, EventArgs e)
        {
            if (GroupParameter.OutputChnnGroup.ContainsKey(IP) && AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                if (GroupParameter.OutputChnnGroup[IP][ChnIndex] && GroupParameter.InOrOut == GroupParameter.inOrout.Out)
                {
                    lbl_groupGain.Content = AddDeviceParameter.GetStringFarmat(_GroupParameter.OutputViewData.ChanGain.Value, 1);
                }
            }
        }

        /// <summary>
        /// Same pattern as GroupMute_PropertyChanged, applied to Invert_disable.
        /// </summary>
        private void GroupInvert_PropertyChanged(object sender, EventArgs e)
        {
            if (GroupParameter.OutputChnnGroup.ContainsKey(IP) && AddDeviceParameter.MainViewModelList.ContainsKey(IP))
            {
                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                if (GroupParameter.OutputChnnGroup[IP][ChnIndex] && GroupParameter.InOrOut == GroupParameter.inOrout.Out)
                {
                    OutputViewData.Invert_disable.Value = GroupParameter.OutputViewData.Invert_disable.Value;
                }

                AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
            }
        }

        private int _Chnindex;
        /// <summary>
        /// channel index, this index is zero based
        /// </summary>
        public int ChnIndex
        {
            get { return _Chnindex; }
            // Setting the index also refreshes the mute button caption, since that caption is the
            // channel name taken from this index.
            set
            {
                _Chnindex = value;
                GetChnName();
            }
        }

        private OutputViewData _OutputViewData;
        public OutputViewData OutputViewData
        {
            get { return _OutputViewData; }
            // Handlers are detached from the old data object before the new one is stored, so old
            // objects stop driving this view.
            set
            {
                if (_OutputViewData != null)
                {
                    _OutputViewData.ChanGain.PropertyChanged -= ChanGain_PropertyChanged;
                    _OutputViewData.Mute.PropertyChanged -= Mute_PropertyChanged;
                    _OutputViewData.Invert_disable.PropertyChanged -= Invert_PropertyChanged;
                    _OutputViewData.MeterValue.PropertyChanged -= MeterValue_PropertyChanged;
                    _OutputViewData.RMSLimit.PropertyChanged -= RMSLimit_PropertyChanged;
                    _OutputViewData.PeakLimit.PropertyChanged -= PeakLimit_PropertyChanged;
                    _OutputViewData.Clip.PropertyChanged -= Clip_PropertyChanged;
                }

                _OutputViewData = value;
                if (_OutputViewData != null)
                {
                    // Range is set before Value, so the slider clamps the value against the new
                    // limits rather than the previous ones.
                    slider_gain.Maximum = _OutputViewData.ChanGain.max;
                    slider_gain.Minimum = _OutputViewData.ChanGain.min;
                    // Writing the controls here fires their own change handlers, for example
                    // slider_gain.ValueChanged. Those handlers write the values back into the new
                    // object. This happens before the PropertyChanged handlers below are attached,
                    // so those writes do not start link propagation.
                    slider_gain.Value = _OutputViewData.ChanGain.Value;
                    chk_invert.IsChecked = _OutputViewData.Invert_disable.Value;
                    pro_level.Maximum = _OutputViewData.MeterValue.max;
                    pro_level.Minimum = _OutputViewData.MeterValue.min;
                    pro_level.Value = _OutputViewData.MeterValue.Value;
                    chk_mute.IsChecked = _OutputViewData.Mute.Value;
                    txt_gain.Text = AddDeviceParameter.GetStringFarmat(_OutputViewData.ChanGain.Value, 1);
                    _OutputViewData.ChanGain.PropertyChanged += ChanGain_PropertyChanged;
                    _OutputViewData.Mute.PropertyChanged += Mute_PropertyChanged;
                    _OutputViewData.Invert_disable.PropertyChanged += Invert_PropertyChanged;
                    _OutputViewData.MeterValue.PropertyChanged += MeterValue_PropertyChanged;
                    _OutputViewData.RMSLimit.PropertyChanged += RMSLimit_PropertyChanged;
                    _OutputViewData.PeakLimit.PropertyChanged += PeakLimit_PropertyChanged;
                    _OutputViewData.Clip.PropertyChanged += Clip_PropertyChanged;
                }
            }
        }



        private void RMSLimit_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A zero limiter value shows the neutral background, and any other value shows yellow.
            // A new brush is built on every zero update.
            bor_rms.Background = OutputViewData.RMSLimit.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;
        }

        private void PeakLimit_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            bor_peak.Background = OutputViewData.PeakLimit.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Yellow;

        }

        private void Clip_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The clip indicator works like the limiter indicators, except that it turns red.
            bor_clip.Background = OutputViewData.Clip.Value == 0 ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f0f0f5")) : Brushes.Red;
        }

        public LinkParameter _LinkParameter;
        /// <summary>
        /// when this IO is link with other IO
        /// </summary>
        public LinkParameter LinkParameter
        {
            get { return _LinkParameter; }
            // Removing and then adding the handler keeps it attached once when the same object is
            // assigned again. A previously assigned LinkParameter is not detached.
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
        /// this peak meter value,show this value in outputview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeterValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            pro_level.Value = OutputViewData.MeterValue.Value;
        }

        /// <summary>
        /// when this IO invert is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Invert_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Mirrors the model into the checkbox first. Propagation to linked outputs happens
            // only when more than one output is linked and this channel is one of them.
            chk_invert.IsChecked = _OutputViewData.Invert_disable.Value;
            if (_LinkParameter == null)
            {
                return;
            }

            if (AddDeviceParameter.IsHaveLink(_LinkParameter.outputLink).Count > 1 && _LinkParameter.outputLink[ChnIndex])
            {
                // Every view subscribed to this LinkParameter receives the event with this
                // channel's data as sender, including this view, which copies its own values onto
                // itself.
                _LinkParameter.LinkEventHandle?.Invoke(OutputViewData, null);
            }
        }

        /// <summary>
        /// when this IO mute value is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same gating as Invert_PropertyChanged, applied to mute.
            chk_mute.IsChecked = _OutputViewData.Mute.Value;
            if (_LinkParameter == null)
            {
                return;
            }

            if (AddDeviceParameter.IsHaveLink(_LinkParameter.outputLink).Count > 1 && _LinkParameter.outputLink[ChnIndex])
            {
                _LinkParameter.LinkEventHandle?.Invoke(OutputViewData, null);
            }
        }
       
        /// <summary>
        /// when this IO gain is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChanGain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same gating as Invert_PropertyChanged, applied to gain; the slider update also
            // refreshes txt_gain through Slider_gain_ValueChanged.
            slider_gain.Value = _OutputViewData.ChanGain.Value;
            if (_LinkParameter == null)
            {
                return;
            }

            if (AddDeviceParameter.IsHaveLink(_LinkParameter.outputLink).Count > 1 && _LinkParameter.outputLink[ChnIndex])
            {
                _LinkParameter.LinkEventHandle?.Invoke(OutputViewData, null);
            }
        }

        /// <summary>
        /// this output is link  with other output
        /// when invert or mute or gain is changed ,this output will be sent, and other output value is the same as first output
        /// </summary>
        private void Link_EventHandle(object sender, EventArgs e)
        {
            try
            {
                // Only channels marked in outputLink take the values; unlinked views subscribed to
                // the same event ignore it.
                if (_LinkParameter != null && _LinkParameter.outputLink[ChnIndex])
                {
                    if (sender is OutputViewData)
                    {
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                        {
                            // The device's IsSendToDevice flag is cleared while all three values
                            // are copied, then restored below.
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = false;
                        }

                        OutputViewData _output = sender as OutputViewData;
                        OutputViewData.ChanGain.Value = _output.ChanGain.Value;
                        OutputViewData.Invert_disable.Value = _output.Invert_disable.Value;
                        OutputViewData.Mute.Value = _output.Mute.Value;
                        if (AddDeviceParameter.MainViewModelList.ContainsKey(IP))
                        {
                            AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // If anything in the copy throws, the flag is restored only when the device entry
                // exists and reports IsOnline. Otherwise it may stay false.
                if (AddDeviceParameter.MainViewModelList.ContainsKey(IP) && AddDeviceParameter.MainViewModelList[IP].IsOnline)
                {
                    AddDeviceParameter.MainViewModelList[IP].IsSendToDevice = true;
                }
            }
        }
        #endregion
        public OutputView()
        {
            InitializeComponent();
            // Checked and Unchecked share one handler, which reads IsChecked to tell the two
            // states apart.
            chk_invert.Checked += Chk_invert_Checked;
            chk_invert.Unchecked += Chk_invert_Checked;
            chk_mute.Checked += Chk_mute_Checked;
            chk_mute.Unchecked += Chk_mute_Checked;
            slider_gain.ValueChanged += Slider_gain_ValueChanged;
            txt_gain.PreviewKeyDown += Txt_gain_PreviewKeyDown;
            // Removing the handler before adding it keeps it attached only once for this instance.
            SysConfig.LanguageChanged -= SysConfig_LangugeChanged;
            SysConfig.LanguageChanged += SysConfig_LangugeChanged;
            slider_gain.ThumbDoubleClick += Slider_gain_ThumbDoubleClick;
        }

        private void Slider_gain_ThumbDoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the thumb resets gain to 0, which flows through
            // Slider_gain_ValueChanged into ChanGain.
            slider_gain.Value = 0;
        }

        private void SysConfig_LangugeChanged(object sender, EventArgs e)
        {
            GetChnName();
        }

        private void Txt_gain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Return key commits the typed value; other keys edit the text normally.
            if (e.Key == Key.Return)
            {
                AddDeviceParameter.GetSliderValue(slider_gain, txt_gain, 1);
            }
        }

        private void Slider_gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even
            // neighbour: 2.5 becomes 2 and 3.5 becomes 4. The text box then shows the stored
            // integer rather than the raw slider position. This requires OutputViewData to be
            // assigned before the slider is moved.
            OutputViewData.ChanGain.Value = Convert.ToInt32(slider_gain.Value);
            txt_gain.Text = AddDeviceParameter.GetStringFarmat(OutputViewData.ChanGain.Value, 1);
        }

        private void Chk_mute_Checked(object sender, RoutedEventArgs e)
        {
            // Refreshes the caption before storing the mute value, so the button shows the channel
            // name when unmuted and the localized mute word when muted.
            GetChnName();
            OutputViewData.Mute.Value = chk_mute.IsChecked.Value;
        }

        private void Chk_invert_Checked(object sender, RoutedEventArgs e)
        {
            // The caption shows "-" when the polarity box is checked and "+" when it is not.
            chk_invert.Content = chk_invert.IsChecked.Value ? "-" : "+";
            OutputViewData.Invert_disable.Value = chk_invert.IsChecked.Value;
        }

        private void GetChnName()
        {
            // IsChecked.Value throws if the checkbox is ever in the indeterminate (null) state.
            // OutputName is indexed by the zero-based ChnIndex, and the mute word follows the
            // current LangCode.
            if (!chk_mute.IsChecked.Value)
            {
                chk_mute.Content = AddDeviceParameter.OutputName[ChnIndex];
            }
            else
            {
                chk_mute.Content = LanguageConfig.Mute[LanguageConfig.LangCode];
            }
        }
    }
}
