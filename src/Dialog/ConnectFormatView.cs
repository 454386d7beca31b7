/*
 * Asks the user whether a device connects over USB or UDP. The caller assigns MainViewModel, and
 * its current format pre-checks the matching radio button. OK requires one radio to be checked,
 * writes the choice back into that same model and sets MsgResult to true before closing. Cancel
 * closes with MsgResult false, and checking either radio hides the error label that OK shows when
 * neither is checked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Configuration;
using WpfApp.HelpParamter;
using WpfApp.View.ViewDataModel;

namespace WpfApp.Dialog
{
    /// <summary>
    /// ConnectFormatView.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectFormatView : winbase
    {
        /// <summary>
        /// Reports how the dialog closed: true only after OK stored a format, and false after
        /// Cancel or any other close.
        /// </summary>
        public bool MsgResult=false;
        MainViewModel _MainViewModel;
        public ConnectFormatView()
        {
            InitializeComponent();
            this.ChangedLanguage();
            this.btn_cancel.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Btn_cancel_PreviewMouseLeftButtonDown);
            this.btn_ok.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Btn_ok_PreviewMouseLeftButtonDown);
            this.rad_usb.Checked += new RoutedEventHandler(Rad_usb_Checked);
            // Both radios share one handler because either choice clears the same error.
            this.rad_udp.Checked += new RoutedEventHandler(Rad_usb_Checked);
            // Removing first keeps this window from being subscribed twice to the static
            // DialogWindow event.
            MainWindow.DialogWindow -= new EventHandler(MainWindow_DialogWindow);
            MainWindow.DialogWindow += new EventHandler(MainWindow_DialogWindow);
        }
        void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            if (this != null)
            {
                this.Activate();
            }
        }

        private void Rad_usb_Checked(object sender, RoutedEventArgs e)
        {
            this.lbl_error.Visibility = Visibility.Collapsed;
        }

        private void Btn_ok_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With neither button checked, OK shows the error and keeps the dialog open.
            if (rad_udp.IsChecked == false && rad_usb.IsChecked == false)//如果没有选择链接方式
            {
                this.lbl_error.Visibility = Visibility.Visible;
                return;
            }
            this.MsgResult = true;
            // MainViewModel must be set before OK, since the choice is written straight into it.
            // UDP is stored only when its radio is checked; otherwise USB is stored.
            this.MainViewModel.ConnectFormat = this.rad_udp.IsChecked == true ? ParamteEnum.ConnectFormat.UDP : ParamteEnum.ConnectFormat.USB;
            this.Close();
        }

        private void Btn_cancel_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.MsgResult = false;
            this.Close();
        }
        void ChangedLanguage()
        {
            this.lbl_error.Content = LanguageConfig.unCheckConnFormat[LanguageConfig.LangCode];
            this.lbl_pwdType.Content = LanguageConfig.ConnDevice[LanguageConfig.LangCode];
            this.Title= LanguageConfig.ConnDevice[LanguageConfig.LangCode];
            this.lbl_connect.Content = LanguageConfig.connectFormat[LanguageConfig.LangCode];
            this.btn_cancel.Content = LanguageConfig.Cancel[LanguageConfig.LangCode];
            this.btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];
        }
        public MainViewModel MainViewModel
        {
            get
            {
                return _MainViewModel;
            }
            set
            {
                _MainViewModel = value;
                // A null model leaves the radios as they are. A format other than USB or UDP
                // checks neither radio, so OK then requires an explicit choice.
                if (_MainViewModel != null)
                {
                    if (_MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.USB)
                    {
                        this.rad_usb.IsChecked = true;
                    }
                    else if (_MainViewModel.ConnectFormat == ParamteEnum.ConnectFormat.UDP)
                    {
                        this.rad_udp.IsChecked = true;
                    }
                }
            }
        }
    }
}
