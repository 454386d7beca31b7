/*
 * Offers a choice between a local group and a device group. The constructor enables each radio
 * button from its argument, wires the OK, Cancel and title-bar handlers, and fills all texts from
 * LanguageConfig for the current LangCode. OK won't close until one radio is checked; it then
 * stores the choice in IsLocalGroup and sets MsgResult. Cancel closes with MsgResult false, and
 * callers read both fields after closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Configuration;

namespace WpfApp.Dialog
{
    /// <summary>
    /// GroupSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class GroupSelectView : winbase
    {
        /// <summary>
        /// Set to true only by OK with a choice made; any other way of closing leaves it false.
        /// </summary>
        public bool MsgResult = false;
        /// <summary>
        /// Meaningful only when MsgResult is true; until OK overwrites it, it stays true.
        /// </summary>
        public bool IsLocalGroup = true;
        public GroupSelectView(bool isHaveLocal, bool isHaveDev)
        {
            InitializeComponent();

            // Removing before adding keeps one subscription to the static event, so each raise
            // activates this window once.
            MainWindow.DialogWindow -= MainWindow_DialogWindow;
            MainWindow.DialogWindow += MainWindow_DialogWindow;
            btn_ok.PreviewMouseLeftButtonDown += Btn_ok_PreviewMouseLeftButtonDown;
            btn_cancel.PreviewMouseLeftButtonDown += Btn_cancel_PreviewMouseLeftButtonDown;

            rad_local.IsEnabled = isHaveLocal;
            rad_dev.IsEnabled = isHaveDev;
            rad_local.Checked += Rad_Checked;
            rad_dev.Checked += Rad_Checked;
            this.boder_title.PreviewMouseMove += Boder_title_PreviewMouseMove;

            ChangeLanguage();
        }

        void Boder_title_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove needs the left button held, so the drag only starts while it is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            this.lbl_tip.Visibility = Visibility.Hidden;
        }
        #region 切换语言
        private void ChangeLanguage()
        {
            this.txt_tip.Content = LanguageConfig.uploadGroup[LanguageConfig.LangCode];
            this.lbl_tip.Content = LanguageConfig.selectGroup[LanguageConfig.LangCode];
            this.rad_dev.Content = LanguageConfig.devGroup[LanguageConfig.LangCode];
            this.rad_local.Content = LanguageConfig.localGroup[LanguageConfig.LangCode];

            this.btn_cancel.Content = LanguageConfig.Cancel[LanguageConfig.LangCode];
            this.btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];

        }
        #endregion

        void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            if (this != null)
            {
                this.Activate();
            }
        }

        void Btn_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With neither radio checked, shows the prompt and keeps the window open.
            if (!rad_dev.IsChecked.Value && !rad_local.IsChecked.Value)
            {
                lbl_tip.Visibility = Visibility.Visible;
                return;
            }

            this.IsLocalGroup = rad_local.IsChecked.Value;

            MsgResult = true;

            Close();
        }
        void Btn_cancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MsgResult = false;

            Close();
        }
    }
}
