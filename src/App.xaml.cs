using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace WpfApp
{
    /// <summary>
    /// 程序入口：打开主窗口 MainWindow
    /// </summary>
    public partial class App : Application
    {
    }
}
