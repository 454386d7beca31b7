/*
 * Runs a modal confirmation box with a tip, a content text and OK and cancel buttons, and stores
 * the choice in MsgResult for the caller to read after the window closes. With auto-close on, a
 * timer closes the box after five seconds with MsgResult false. The OK, cancel and timeout
 * handlers each stop the timer through CloseTimer before closing. The box also listens to
 * MainWindow.DialogWindow so that it brings itself back to the front.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;

using WpfApp.Configuration;

namespace WpfApp.Dialog
{
    /// <summary>
    /// MsgBoxEx.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBoxEx : winbase
    {
        /// <summary>
        /// 超时定时器
        /// </summary>
        Timer TimeOut;
        /// <summary>
        /// This defaults to false, so a box closed by any path other than OK reads as declined.
        /// </summary>
        public bool MsgResult;
        public MsgBoxEx(string tip, string content,bool IsAutoClose =true)
        {
            InitializeComponent();
            txt_tip.Content = tip;
            txt_content.Text = content;
            btn_cancel.PreviewMouseLeftButtonDown += Btn_cancel_PreviewMouseLeftButtonDown;
            btn_ok.PreviewMouseLeftButtonDown += Btn_ok_PreviewMouseLeftButtonDown;
            MainWindow.DialogWindow += MainWindow_DialogWindow;

            if (IsAutoClose)
            {
                // A System.Windows.Forms.Timer raises Tick through the creating thread's message
                // loop, so the timeout handler can call Close on the UI thread. Its interval of
                // 5000 ms is five seconds.
                TimeOut = new Timer();
                TimeOut.Interval = 5000;
                TimeOut.Tick += TimeOut_Elapsed;
                // Setting Enabled to true and calling Start both start the same timer.
                TimeOut.Enabled = true;
                TimeOut.Start();
            }
            ChangeLanguage();
        }
        /// <summary>
        /// 超时返回false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeOut_Elapsed(object sender, EventArgs e)
        {
            MsgResult = false;
            CloseTimer();
            this.Close();
        }
        private void CloseTimer()
        {
            // TimeOut stays null when auto-close was turned off, so there is nothing to stop.
            if(TimeOut == null)
            {
                return;
            }
            TimeOut.Enabled = false;
            TimeOut.Stop();
            TimeOut.Dispose();
        }

        private void ChangeLanguage()
        {
            btn_cancel.Content = LanguageConfig.Cancel[LanguageConfig.LangCode];
            btn_ok.Content = LanguageConfig.OK[LanguageConfig.LangCode];
        }

        /// <summary>
        /// When the main window raises DialogWindow, the box activates itself and stays topmost so
        /// that it is not hidden behind other windows.
        /// </summary>
        private void MainWindow_DialogWindow(object sender, EventArgs e)
        {
            if (this != null)
            {
                this.Activate();
                this.Topmost = true;
            }
        }

        #region new
        /// <summary>
        /// 点击确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The timer is stopped first, so a pending Tick cannot overwrite the true result while
            // the window closes.
            CloseTimer();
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
            CloseTimer();
            MsgResult = false;
            this.Close();
        }
        #endregion
    }
}
