/*
 * A WPF user control that shows and edits the mute state of four input and four output channels
 * held in a MainViewModel. Each channel checkbox carries a Tag telling SetMute which channel's
 * Mute value to write. Assigning MainViewModel subscribes to each channel's Mute changes and to
 * device events. It then calls GetMute, which re-reads every channel, syncs the checkboxes and
 * computes a three-level all-mute state. The all_mute box copies its own state onto all eight
 * channel boxes, then makes one Mute_gain_phase_delay_PropertyChanged call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WpfApp.Configuration;
using WpfApp.Dialog;
using static WpfApp.HelpParamter.ParamteEnum;
using WpfApp.View.ViewDataModel;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// MuteMode.xaml 的交互逻辑
    /// </summary>
    public partial class MuteMode : UserControl
    {
        /// <summary>
        /// Position i in inputs and outputs matches channel i in inputViewDatas and
        /// OutputViewDatas, so both lists have a fixed size of four.
        /// </summary>
        List<CheckBox> inputs;
        List<CheckBox> outputs;

        MainViewModel _MainViewModel;
        public MuteMode()
        {
            InitializeComponent();
            inputs = new List<CheckBox>() { mute_input1, mute_input2, mute_input3, mute_input4 };
            outputs = new List<CheckBox>() { mute_output1, mute_output2, mute_output3, mute_output4 };
            for (int i = 0; i < 4; i++)
            {
                // The Tag is {channel index, 0 for input or 1 for output}, and SetMute decodes it
                // in that order.
                inputs[i].Tag = new int[2] { i, 0 };
                inputs[i].Checked += MuteMode_Checked;
                // Checked and Unchecked share one handler, because SetMute reads IsChecked rather
                // than which event fired.
                inputs[i].Unchecked += MuteMode_Checked;
                outputs[i].Tag = new int[2] { i, 1 };
                outputs[i].Checked += MuteMode_Checked;
                outputs[i].Unchecked += MuteMode_Checked;
            }
            ChangeLanuage();
            all_mute.Checked += All_mute_Checked;
            all_mute.Unchecked += All_mute_Checked;
            MuteView.AllMuteChanged += MuteView_AllMuteChanged;
        }

        private void MuteView_AllMuteChanged(object sender, EventArgs e)
        {
            // The sender carries the new bool state, not the source object. If this changes
            // all_mute, it in turn raises All_mute_Checked.
            all_mute.IsChecked = (bool)sender;
        }

        /// <summary>
        /// 应用所有
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void All_mute_Checked(object sender, RoutedEventArgs e)
        {
             
            // IsSendToDevice is false while the eight boxes are set, and each change passes
            // through SetMute. It is true again before the single call below, which receives input
            // channel 0's Mute.
            MainViewModel.IsSendToDevice = false;
            for (int i = 0; i < 4; i++)
            {
                inputs[i].IsChecked = all_mute.IsChecked;
                outputs[i].IsChecked = all_mute.IsChecked;
            }


            MainViewModel.IsSendToDevice = true;
            MainViewModel.Mute_gain_phase_delay_PropertyChanged(MainViewModel.inputViewDatas[0].Mute, null);
        }


        /// <summary>
        /// 切换语言
        /// </summary>
        public  void ChangeLanuage()
        {
            lbl_input.Content = LanguageConfig.Input[LanguageConfig.LangCode];
            lbl_output.Content = LanguageConfig.Output[LanguageConfig.LangCode];
        }


        private void MuteMode_Checked(object sender, RoutedEventArgs e)
        {

            SetMute((int[])(sender as CheckBox).Tag);

        }

        public event EventHandler AllMuteState;

        public MainViewModel MainViewModel
        {
            get
            {
                return _MainViewModel;
            }
            set
            {
                _MainViewModel = value;
                // Assigning null only clears the field. Subscriptions made for an earlier view
                // model are left as they were.
                if (_MainViewModel != null)
                {
                    for (int i = 0; i < MainViewModel.inputViewDatas.Count; i++)
                    {
                        // Detaching before attaching means assigning the same view model again
                        // adds no second handler. The loop bound comes from inputViewDatas alone,
                        // so OutputViewDatas and both checkbox lists need at least that many
                        // entries.
                        MainViewModel.inputViewDatas[i].Mute.PropertyChanged -= Mute_PropertyChanged;
                        MainViewModel.OutputViewDatas[i].Mute.PropertyChanged -= Mute_PropertyChanged;


                        MainViewModel.inputViewDatas[i].Mute.PropertyChanged += Mute_PropertyChanged;
                        MainViewModel.OutputViewDatas[i].Mute.PropertyChanged += Mute_PropertyChanged;
                        inputs[i].IsChecked = MainViewModel.inputViewDatas[i].Mute.Value;
                        outputs[i].IsChecked = MainViewModel.OutputViewDatas[i].Mute.Value;
                    }
                    _MainViewModel.SearchConfirmDeviceHandle -= MainViewModel_SearchConfirmDeviceHandle;
                    _MainViewModel.SearchConfirmDeviceHandle += MainViewModel_SearchConfirmDeviceHandle;
                    _MainViewModel.PropertyChanged -= MainViewModel_PropertyChanged;
                    _MainViewModel.PropertyChanged += MainViewModel_PropertyChanged;
                    // The label shows the IP only for UDP and shows "USB" otherwise. The later
                    // refresh in MainViewModel_PropertyChanged always appends DeviceIP.
                    lbl_device.Content = _MainViewModel.DeviceName + "-" + (_MainViewModel.ConnectFormat == HelpParamter.ParamteEnum.ConnectFormat.UDP ? _MainViewModel.DeviceIP.ToString() : "USB");
                    GetMute();
                }
            }
        }


        #region 事件处理
        /// <summary>
        /// 搜索设备成功回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainViewModel_SearchConfirmDeviceHandle(object sender, EventArgs e)
        {
            // The sender carries a bool that decides whether the confirm grid is shown.
            grid_confirm.Visibility = (bool)sender == true ? Visibility.Visible : Visibility.Collapsed;
        }

        private void MainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (MainViewModel == null)
            {
                return;
            }
            // The sender is the ParameterName of the changed value, not the view model. Only None
            // and DeviceName refresh the label.
            var act = (ParameterName)sender;
            if (act == ParameterName.None || act == ParameterName.DeviceName)
            {
                lbl_device.Content = MainViewModel.DeviceName + "-" + MainViewModel.DeviceIP;
            }
        }

        private void Mute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            GetMute();
        }



        /// <summary>
        /// Setting the checkboxes here raises MuteMode_Checked, and SetMute then writes the same
        /// values back to the view model.
        /// </summary>
        private void GetMute()
        {
            int muteState_input = 0;
            int muteState_output = 0;

            for (int i = 0; i < _MainViewModel.inputViewDatas.Count; i++)
            {
                inputs[i].IsChecked = _MainViewModel.inputViewDatas[i].Mute.Value;
                outputs[i].IsChecked = _MainViewModel.OutputViewDatas[i].Mute.Value;
                if (_MainViewModel.inputViewDatas[i].Mute.Value)
                {
                    muteState_input++;
                }
                if (_MainViewModel.OutputViewDatas[i].Mute.Value)
                {
                    muteState_output++;
                }
            }

            // AllMuteState is 0 when nothing is muted, 2 when all four inputs and all four outputs
            // are muted, and 1 otherwise. For example, 2 muted inputs and 0 muted outputs give 1.
            if (muteState_input == 0 && muteState_output == 0)
            {
                all_mute.IsChecked = false;
                all_mute.Background = all_mute.UnCheckedBackgroud;
                MainViewModel.AllMuteState = 0;
            }
            else if(muteState_input == 4 && muteState_output == 4)
            {
                all_mute.IsChecked = true;
                all_mute.Background = all_mute.CheckedBackgroud;
                MainViewModel.AllMuteState = 2;
            }
            else
            {
                // In the mixed case all_mute.IsChecked keeps its previous value. Only its
                // background changes to the middle state.
                MainViewModel.AllMuteState = 1;
                all_mute.Background = all_mute.MidCheckedBackgroud;
            }
            // The event passes null for both sender and args, so listeners must read
            // MainViewModel.AllMuteState themselves.
            AllMuteState?.Invoke(null, null);
        }
        #endregion

        /// <summary>
        /// 修改闭音模式
        /// </summary>
        /// <param name="chnn_mode"></param>
        private void SetMute(int[] chnn_mode)
        {
            // The first Tag element picks the channel index, and the second picks the input list
            // (0) or the output list (any other value).
            int index = chnn_mode[0];
            if (chnn_mode[1] == 0)
            {
                _MainViewModel.inputViewDatas[index].Mute.Value = inputs[index].IsChecked.Value;
            }
            else
            {
                _MainViewModel.OutputViewDatas[index].Mute.Value = outputs[index].IsChecked.Value;
            }
        }
    }
}
