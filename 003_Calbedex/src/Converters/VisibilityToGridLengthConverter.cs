using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Converters
{
    /// <summary>
    /// Converts a visibility into a grid length taken from the converter parameter.
    /// </summary>
    public sealed partial class VisibilityToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden, Collapsed, a non-Visibility value or a non-string parameter all collapse to
            // a fixed zero-pixel length.
            if (!(value is Visibility) || (Visibility)value != Visibility.Visible || !(parameter is string))
                return new GridLength(0d);

            string length = parameter as string;

            if (length.Equals(Resources.fpy(733565163)))
                return new GridLength(0d, GridUnitType.Auto);

            if (length.Equals(Resources.fpy(733565086)))
                return new GridLength(1d, GridUnitType.Star);

            // Exact match is tested above, so a bare suffix never reaches here and parses an empty
            // prefix; the last character is dropped before parsing.
            if (length.EndsWith(Resources.fpy(733565086)))
                return new GridLength(double.Parse(length.Substring(0, length.Length - 1), CultureInfo.InvariantCulture), GridUnitType.Star);

            // Uses the invariant culture, not the culture argument, and throws on non-numeric
            // text.
            return new GridLength(double.Parse(length, CultureInfo.InvariantCulture));
        }
    }
}
