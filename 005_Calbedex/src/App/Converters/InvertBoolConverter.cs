/*
 * WPF binding converter that negates a boolean in both directions, so a control can bind to the
 * opposite of a bool property.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Converters
{
    internal sealed class InvertBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool; null or any other type throws here.
            if ((bool)value)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negating again restores the source value in two-way bindings: true shows as false,
            // and false writes back as true.
            if ((bool)value)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
