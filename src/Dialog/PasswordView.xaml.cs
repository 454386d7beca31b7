/*
 * Modal password prompt whose labels are chosen by passwordType. OK, or Enter in the password box,
 * requires at least six characters after trimming, stores the untyped-with password in
 * VaildPassword and closes with MsgResult true. Cancel closes with false. For a first USB login
 * while a USB connection already exists, the prompt shows a notice and stays open. It listens to
 * MainWindow.DialogWindow so that it reactivates when other windows open.
 */
using System;

using System.Windows;
using System.Windows.Input;

using WpfApp.Configuration;
using static WpfApp.HelpParamter.ParamteEnum;
using WpfApp.NetData;

namespace WpfApp.Dialog
{
    /// <summary>
    /// PasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class PasswordView : winbase
    {
        bool isLogin;
        bool isLoginAgain;
        ConnectFormat format;
        public string VaildPassword;
        public bool MsgResult;
        private passwordType _passwordType;

        public PasswordView(passwordType passwordType,ConnectFormat connectFormat,bool _isLoginAgain = false)
        {
            InitializeComponent();
            txt_pwd.PreviewKeyDown += Txt_pwd_PreviewKeyDown;
            // The setter writes the labels, so it has to run after InitializeComponent has created
            // them.
            PasswordType = passwordType;
            btn_cancel.PreviewMouseLeftButtonDown += Btn_cancel_PreviewMouseLeftButtonDown;
            btn_ok.PreviewMouseLeftButtonDown += Btn_ok_PreviewMouseLeftButtonDown;
            MainWindow.DialogWindow -= MainWindow_DialogWindow;
            MainWindow.DialogWindow += MainWindow_DialogWindow;

            // isLogin is fixed here, so setting PasswordType later changes the labels but not the
            // USB check in the OK handler.
            isLogin = passwordType == passwordType.Login;
            isLoginAgain = _isLoginAgain;
            format = connectFormat;
            ChangeLanguage();
        }

        private void ChangeLanguage()
        {
            btn_cancel.Content = LanguageConfig.Cancel[LanguageConfig.LangCode];
            btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];
            lbl_error.Content = LanguageConfig.pwd_len[LanguageConfig.LangCode];
        }

        private void Txt_pwd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key hides the length error, so the error disappears as soon as the user types
            // again.
            lbl_error.Visibility = Visibility.Collapsed;
            if (e.Key == Key.Return)
            {
                // Enter reuses the OK path with null arguments, which the handler never reads.
                Btn_ok_PreviewMouseLeftButtonDown(null, null);
            }
        }

        /// <summary>
        /// 保证不被其他窗口覆盖
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            if (this != null)
            {
                this.Activate();
            }
        }


        /// <summary>
        /// 点击确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //判断密码合法
            if(txt_pwd.Password.Trim().Length < 6)
            {
                // The length is counted after trimming. For example, "  abc  " counts 3 and fails,
                // while "abcdef  " counts 6 and passes.
                lbl_error.Visibility = Visibility.Visible;
                return;
            }

            // The untrimmed text is kept, so surrounding spaces are part of the stored password.
            VaildPassword = txt_pwd.Password;

            // All four conditions must hold: a login prompt, a live USB connection, not a repeated
            // login, and a USB connect format. Then a self-closing notice appears and the prompt
            // stays open with MsgResult still false, although VaildPassword is already set.
            if (isLogin && DevManager.USB_IsConnected && !isLoginAgain && format == ConnectFormat.USB)
            {
                MsgBoxHelper.ShowDialog(LanguageConfig.tip[LanguageConfig.LangCode],LanguageConfig.USBHaveConn[LanguageConfig.LangCode],true);
                return;
            }

            MsgResult = true;
            this.Close();
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_cancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MsgResult = false;
            this.Close();
        }

        public passwordType PasswordType
        {
            get
            {
                return _passwordType;
            }

            set
            {
                _passwordType = value;

                // For any other type the labels keep their XAML content, while _passwordType still
                // takes the new value.
                switch (_passwordType)
                {
                    case passwordType.Login:
                        lbl_pwdType.Content = LanguageConfig.Login[LanguageConfig.LangCode];
                        lbl_pwd_tip.Content = LanguageConfig.login_pwd[LanguageConfig.LangCode];
                        break;
                    case passwordType.UnLock:
                        lbl_pwdType.Content = LanguageConfig.UnLockView[LanguageConfig.LangCode];
                        lbl_pwd_tip.Content = LanguageConfig.unlock_pwd[LanguageConfig.LangCode];
                        break;
                    case passwordType.Admin:
                        lbl_pwdType.Content = LanguageConfig.admin[LanguageConfig.LangCode];
                        lbl_pwd_tip.Content = LanguageConfig.admin_pwd[LanguageConfig.LangCode];
                        break;
                    case passwordType.PresetStore:
                        lbl_pwdType.Content = LanguageConfig.StoragePreset[LanguageConfig.LangCode];
                        lbl_pwd_tip.Content = LanguageConfig.input_pwd[LanguageConfig.LangCode];
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
