/*
 * Mute panel with one MuteMode control per device IP from AddDeviceParameter.MainViewModelList,
 * plus an all-mute toggle. MuteList maps each IP to its control and mirrors pnl_muteList's
 * children, and ChangedMuteList updates both together. When a control raises AllMuteState,
 * CheckAllMuteState reads every device's AllMuteState and sets the toggle's checked state and
 * background. Toggling all_mute raises the static AllMuteChanged event with the new state, and the
 * hide button only hides the window, so its controls survive for the next show.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Input;

using WpfApp.Configuration;
using WpfApp.CustomControls;
using WpfApp.HelpParamter;
using WpfApp.View.ViewDataModel;
using System.Net;
using WpfApp.NetData;

namespace WpfApp.Dialog
{
    /// <summary>
    /// MuteView.xaml 的交互逻辑
    /// </summary>
    public partial class MuteView : winbase
    {
        /// <summary>
        /// The event is static, its sender is the boxed all_mute.IsChecked value, and its event
        /// args are null.
        /// </summary>
        public static event EventHandler AllMuteChanged;
        public Dictionary<System.Net.IPAddress,MuteMode> MuteList = new Dictionary<IPAddress, MuteMode>();

        public MuteView()
        {
            InitializeComponent();
            initEventHandle();
            init();
            ChangeLanuage();
        }

        public void ChangeLanuage()
        {
            Title = LanguageConfig.muteView[LanguageConfig.LangCode];
            lbl_title.Content = LanguageConfig.muteView[LanguageConfig.LangCode];

            all_mute.Content = LanguageConfig.allMute[LanguageConfig.LangCode];
            all_mute.CheckText = LanguageConfig.allMute[LanguageConfig.LangCode];
            all_mute.UnCheckText = LanguageConfig.allMute[LanguageConfig.LangCode];
            // This cast assumes every child of the panel is a MuteMode, and any other child would
            // throw InvalidCastException.
            foreach (MuteMode mute in pnl_muteList.Children)
            {
                mute.ChangeLanuage();
            }

        }

        public void init()
        {
            // IPs already in MuteList are skipped, so calling init again only adds new devices.
            // Entries whose IP has left MainViewModelList are not removed here.
            foreach (IPAddress iPAddress in AddDeviceParameter.MainViewModelList.Keys)
            {
                if(!MuteList.ContainsKey(iPAddress))
                {
                    ChangedMuteList(iPAddress, true);
                }
            }
            if (pnl_muteList.Children.Count == 0)
            {
                all_mute.Visibility = Visibility.Collapsed;
                all_mute.IsChecked = false;
            }
            else
            {
                all_mute.Visibility = Visibility.Visible;
                CheckAllMuteState();
            }
        }

        public void ChangedMuteList(IPAddress ip,bool isAdd)
        {
            // Adding requires ip to be in MainViewModelList, otherwise the indexer throws
            // KeyNotFoundException. It also requires ip to be absent from MuteList, otherwise Add
            // throws ArgumentException after the control is already in the panel, so callers check
            // ContainsKey first as init does.
            if (isAdd)
            {
                MainViewModel mainView = AddDeviceParameter.MainViewModelList[ip];
                var mute = new MuteMode();
                mute.AllMuteState += MuteMode_AllMuteState;
                mute.MainViewModel = mainView;
                pnl_muteList.Children.Add(mute);
                MuteList.Add(ip, mute);
            }
            else if(MuteList.ContainsKey(ip))
            {
                pnl_muteList.Children.Remove(MuteList[ip]);
                MuteList.Remove(ip);
            }
            // Only the empty case touches the toggle here; adding a device does not show the
            // toggle or recompute its state.
            if (pnl_muteList.Children.Count == 0)
            {
                all_mute.Visibility = Visibility.Collapsed;
                // If the toggle was checked, this raises Unchecked, but All_mute_Checked sees an
                // empty panel and sends no AllMuteChanged.
                all_mute.IsChecked = false;
            }
        }

        private void MuteMode_AllMuteState(object sender, EventArgs e)
        {
            CheckAllMuteState();
        }

        /// <summary>
        /// 显示全控的状态 true false or null
        /// </summary>
        private void CheckAllMuteState()
        {
            // Devices at state 0 count toward allnomute, devices at state 2 count toward allmute,
            // and a device at state 1 switches the background to the middle colour at once. For
            // example, three devices at 0, 0, 2 give counts 2 and 1, which matches neither total,
            // so the background ends in the middle colour and IsChecked is left unchanged.
            int allmute = 0;
            int allnomute = 0;
            for(int i =0;i< pnl_muteList.Children.Count;i++)
            {
                var mute = (MuteMode)pnl_muteList.Children[i];
                if (mute.MainViewModel.AllMuteState == 0)
                {
                    allnomute++;
                }
                else if (mute.MainViewModel.AllMuteState == 1)
                {
                    all_mute.Background = all_mute.MidCheckedBackgroud;
                }
                else if (mute.MainViewModel.AllMuteState == 2)
                {
                    allmute++;
                }
            }

            if (allnomute == pnl_muteList.Children.Count)
            {
                // When IsChecked really changes here, Checked or Unchecked runs All_mute_Checked,
                // so syncing the display also sends AllMuteChanged to every listener.
                all_mute.IsChecked = false;
                all_mute.Background = all_mute.UnCheckedBackgroud;
            }
            else if(allmute == pnl_muteList.Children.Count)
            {
                all_mute.IsChecked = true;
                all_mute.Background = all_mute.CheckedBackgroud;
            }
            //只有其中一个为所有的按钮两种情况
            else if(allnomute > 0 && allnomute < pnl_muteList.Children.Count || allmute>0 && allmute < pnl_muteList.Children.Count)
            {
                all_mute.Background = all_mute.MidCheckedBackgroud;
            }
        }

        private void initEventHandle()
        {
            //标题
            border_title.PreviewMouseMove += Border_title_PreviewMouseMove;
            btn_hide.PreviewMouseLeftButtonDown += Btn_hide_PreviewMouseLeftButtonDown;
            // Both events share one handler, which reads IsChecked to tell them apart.
            all_mute.Checked += All_mute_Checked;
            all_mute.Unchecked += All_mute_Checked;
        }

        private void All_mute_Checked(object sender, RoutedEventArgs e)
        {
            // No broadcast is made while the panel is empty, which covers the unchecking done when
            // the last device is removed.
            if (pnl_muteList.Children.Count > 0)
            {
                AllMuteChanged?.Invoke(all_mute.IsChecked, null);
            }
        }

        #region new
        private void Btn_hide_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Hide();
        }

        private void Border_title_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove throws InvalidOperationException unless the left button is down, hence
                // the check.
                DragMove();
            }
        } 
        #endregion

    }
}
