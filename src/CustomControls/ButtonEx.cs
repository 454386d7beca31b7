using System.Windows.Controls;

namespace WpfApp.CustomControls
{
    /// <summary>
    /// 自定义的Button
    /// </summary>
    public class ButtonEx : Button
    {
    }
}
