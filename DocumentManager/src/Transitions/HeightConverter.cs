/*
 * Divides a double binding value by four, for example 400 becomes 100. Any value that is not a
 * boxed double fails the cast, and converting back throws.
 */
using System;
using System.Windows.Data;

namespace DocumentManager.Transitions
{
    public class HeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value / (4);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
