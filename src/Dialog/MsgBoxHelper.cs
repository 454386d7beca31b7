/*
 * Static entry points for the app's dialogs. Each one builds a fresh window, blocks on ShowDialog
 * until the user closes it, and then returns the window's public MsgResult along with any out
 * values. SetPointF positions a window over the main window, or in the middle of the screen.
 */
using System.Windows;
using WpfApp.HelpParamter;
using WpfApp.View.ViewDataModel;
using WpfApp.NetData;
using WpfApp.Configuration;
using static WpfApp.HelpParamter.ParamteEnum;

namespace WpfApp.Dialog
{
    public class MsgBoxHelper
    {
        public static bool ShowDialog(string tip, string content,bool isAutoClose = true)
        {

            // The tip is reused as the window title, and Topmost keeps the box above the other
            // windows while it is open.
            MsgBoxEx msgBoxEx = new MsgBoxEx(tip, content, isAutoClose)
            {
                Title = tip,
                Topmost = true
            };

            msgBoxEx.ShowDialog();

            // This is true only when OK was pressed; cancel and the five-second timeout both give
            // false.
            return msgBoxEx.MsgResult;
        }

        public static bool GetAddDeviceResult()
        {
            AddDeviceView addDeviceView = new AddDeviceView();
            addDeviceView.ShowDialog();
            return addDeviceView.MsgResult;
        }

        public static bool GetGroupSettingResult(GroupParameter groupParameter)
        {
            GroupSettingView groupSettingView = new GroupSettingView(groupParameter);
            groupSettingView.ShowDialog();
            return groupSettingView.MsgResult;
        }

        public static bool GetConnectViewResult(MainViewModel mainViewModel)
        {
            ConnectFormatView connectFormatView = new ConnectFormatView
            {
                MainViewModel = mainViewModel,
            };
            connectFormatView.ShowDialog();
            return connectFormatView.MsgResult;
        }

        /// <summary>
        /// validPwd gets the last password that passed the length check, or null if none did.
        /// Because the USB-login branch stores the password and still keeps MsgResult false,
        /// validPwd can be set even when this returns false.
        /// </summary>
        public static bool GetPasswordViewResult(passwordType passwordType, ConnectFormat connectFormat,out string validPwd, bool isLoginAgain = false)
        {
            PasswordView passwordView = new PasswordView(passwordType, connectFormat,isLoginAgain);
            passwordView.ShowDialog();

            validPwd = passwordView.VaildPassword;
            return passwordView.MsgResult;
        }
        public static bool GetSelectGroupViewResult(bool isHaveLocal,bool isHaveDev,out bool isLocal)
        {
            GroupSelectView selectGroupView = new GroupSelectView(isHaveLocal, isHaveDev);
            selectGroupView.ShowDialog();
            selectGroupView.Topmost = true;
            isLocal = selectGroupView.IsLocalGroup;
            return selectGroupView.MsgResult;
        }

        /// <summary>
        /// When the main window is maximized, the window is centred on the screen. Otherwise it is
        /// centred over the main window. For example, main Left 100 and width 800 with win width
        /// 400 give Left = 100 + (800 - 400) / 2 = 300.
        /// </summary>
        public static void SetPointF(Window win)
        {
            Window mainWin = Application.Current.MainWindow;

            if (mainWin.WindowState == WindowState.Maximized)
            {
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                return;
            }
            win.WindowStartupLocation = WindowStartupLocation.Manual;
            // ActualWidth and ActualHeight are 0 until win has been laid out, and in that case
            // win's top-left corner lands on the main window's centre.
            win.Left = mainWin.Left + (mainWin.ActualWidth- win.ActualWidth) / 2;
            win.Top = mainWin.Top + (mainWin.ActualHeight- win.ActualHeight) / 2;
        }
    }
}
