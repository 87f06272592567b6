/*
 * Halves a double binding value, for example 300 becomes 150. Converting back throws, so it serves
 * one-way bindings only.
 */
using System;
using System.Windows.Data;

namespace DocumentManager.Transitions
{
    public class CenterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value / 2;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
