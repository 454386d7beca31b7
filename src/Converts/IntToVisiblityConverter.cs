/*
 * Shows an element only when the bound integer equals the converter parameter, with both read
 * through ToString and int.Parse; for example, value 2 with parameter "2" gives Visible, and
 * anything else gives Collapsed. ConvertBack returns the parameter when the value is Visible, and
 * otherwise Binding.DoNothing.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace WpfApp.Converts
{
    public class IntToVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (int.Parse(value.ToString()) == int.Parse(parameter.ToString()))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed; ;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value != null && value.Equals(Visibility.Visible)) ? parameter : Binding.DoNothing;
        }
    }
}
