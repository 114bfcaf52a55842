using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Assets.Columns
{
    internal sealed partial class BoolToVisibilityConverter : IValueConverter
    {
        // One-way: values are never converted back.
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
