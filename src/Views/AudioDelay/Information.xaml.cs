/*
 * Shows the Information window defined in its XAML and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Views.AudioDelay
{
    /// <summary>
    /// Information.xaml 的交互逻辑
    /// </summary>
    public partial class Information : winbase
    {
        public Information()
        {
            InitializeComponent();
        }
    }
}
