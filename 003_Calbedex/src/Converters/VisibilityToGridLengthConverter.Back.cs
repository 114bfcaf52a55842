using System;
using System.Globalization;
using System.Windows.Data;

namespace Converters
{
    public sealed partial class VisibilityToGridLengthConverter : IValueConverter
    {
        // One-way: a grid length does not tell which visibility it came from.
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
