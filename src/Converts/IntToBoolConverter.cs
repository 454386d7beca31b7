/*
 * Turns an integer binding into a true/false match against the converter parameter, with both
 * parsed from text by int.Parse. ConvertBack returns the parameter when the value is true, and
 * otherwise leaves the source untouched.
 */
using System;
using System.Windows.Data;

namespace WpfApp.Converts
{
    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (int.Parse(value.ToString()) == int.Parse(parameter.ToString()))
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value != null && value.Equals(true)) ? parameter : Binding.DoNothing;
        }
    }
}
