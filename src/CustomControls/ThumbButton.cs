/*
 * Thumb subclass that flips its IsDoubleClickThumb property on every double-click and uses its own
 * default style key. The property's change callback is empty, so the flip itself is the whole
 * effect, visible to bindings or other observers of the property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WpfApp.CustomControls
{
    public class ThumbButton : Thumb
    {

        public static readonly DependencyProperty IsDoubleClickThumbProperty =
          DependencyProperty.Register("IsDoubleClickThumb", typeof(bool), typeof(ThumbButton), new PropertyMetadata(false, IsDoubleClickThumbChanged));
        public ThumbButton() : base()
        {
            this.MouseDoubleClick += new MouseButtonEventHandler(ThumbButton_MouseDoubleClick);
        }
        static ThumbButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ThumbButton), new FrameworkPropertyMetadata(typeof(ThumbButton)));
        }

        private void ThumbButton_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Flipping the value, rather than setting it to true, makes every double-click a real
            // change; a fixed true would notify observers only on the first double-click.
            if(IsDoubleClickThumb)
            {
                IsDoubleClickThumb = false;
            }
            else
            {
                IsDoubleClickThumb = true;
            }
        }


        public bool IsDoubleClickThumb
        {
            get
            {
                return (bool)GetValue(IsDoubleClickThumbProperty);
            }
            set { SetValue(IsDoubleClickThumbProperty, value); }
        }

        private static void IsDoubleClickThumbChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
         
        }
    }
}
