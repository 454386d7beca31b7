/*
 * Base window that drops the system frame and takes background and text colors from theme
 * resources by key.
 */
using System.Windows;

namespace WpfApp
{
    /// <summary>
    /// 窗口基类(主窗口与各对话框)：无系统标题栏(各窗口自绘标题栏)，背景与文字随明/暗主题(WindowBackColor、BaseForeColor)
    /// </summary>
    public class winbase : Window
    {
        public winbase()
        {
            WindowStyle = WindowStyle.None;
            // A resource reference follows later replacement of the resource under that key, which
            // a one-time lookup would not.
            SetResourceReference(BackgroundProperty, "WindowBackColor");
            SetResourceReference(ForegroundProperty, "BaseForeColor");
        }
    }
}
