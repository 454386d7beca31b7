using Tiger.bas.DspParams;
using System.Windows;

namespace WpfApp.Dspdiagram
{
    /// <summary>
    /// PeqDiagram.xaml 的交互逻辑
    /// </summary>
    public partial class PeqDiagram : BaseDiagram
    {

    }
}
