/*
 * A tab item carrying an extra None, In or Out marker, stored as a dependency property so XAML,
 * bindings, styles and triggers can set or read it; the default is None.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.CustomControls
{
    public class cusTabItem : TabItem
    {
        public enum inOrout
        {
            None,
            In,
            Out
        }

        public static readonly DependencyProperty InOrOutProperty = DependencyProperty.Register("InOrOut", typeof(inOrout), typeof(cusTabItem), new PropertyMetadata(inOrout.None));

        public inOrout InOrOut
        {
            get { return (inOrout)GetValue(InOrOutProperty); }
            set
            {
                this.SetValue(InOrOutProperty, value);
            }
        }
    }
}
