/*
 * Negates a double binding value, so 120 becomes -120. Converting back throws, so it works only in
 * one-way bindings.
 */
using System;
using System.Windows.Data;

namespace DocumentManager.Transitions
{
    class InvertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return -((double)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
