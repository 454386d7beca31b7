/*
 * Slider subclass with its own default style key and a bool dependency property. Every change to
 * that property raises ThumbDoubleClick, in both directions (true to false and false to true),
 * with a null sender and null event data.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.CustomControls
{
    public class SliderEx : Slider
    {
        public static readonly DependencyProperty IsDoubleClickThumbProperty =
            DependencyProperty.Register("IsDoubleClickThumb", typeof(bool), typeof(SliderEx), new PropertyMetadata(false, IsDoubleClickThumbChanged));

        public SliderEx()
        {
        }

        public event EventHandler ThumbDoubleClick;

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
            (d as SliderEx).IsDoubleClickThumbChanged();
        }

        private void IsDoubleClickThumbChanged()
        {
            ThumbDoubleClick?.Invoke(null, null);
        }

        static SliderEx()
        {
            // Makes WPF look up a theme style keyed to SliderEx instead of reusing the Slider
            // style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SliderEx), new FrameworkPropertyMetadata(typeof(SliderEx)));
        }
    }
}
