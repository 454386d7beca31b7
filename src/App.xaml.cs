/*
 * Turns on DevManager.IsShowMsgLog only when one startup argument equals -log exactly
 * (case-sensitive), then lets normal startup run.
 */
using System.Linq;
using System.Windows;
using WpfApp.NetData;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace WpfApp
{
    /// <summary>
    /// 程序入口：打开主窗口 MainWindow；启动参数 -log 显示消息日志按钮
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            DevManager.IsShowMsgLog = e.Args.Contains("-log");
            base.OnStartup(e);
        }
    }
}
