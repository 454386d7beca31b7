using System.Windows;

namespace WpfApp
{
    /// <summary>
    /// 窗口基类(主窗口与各对话框)
    /// </summary>
    public class winbase : Window
    {
    }
}
