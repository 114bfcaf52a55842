/*
 * Maps a boolean binding value to a WPF Visibility, Visible for true and Collapsed for false, with
 * Invert swapping the two.
 */
using System.Windows.Data;
using System;
// ReSharper disable once CheckNamespace

namespace Converters
{
    internal sealed partial class BoolToVisibilityConverter : IValueConverter
    {
        private bool invert;

        public bool Invert {
            get { return invert; }
            set
            {
                if (invert == value) return;
                invert = value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields null rather than any Visibility.
            if (value == null) return null;

            // With Invert set, true ends up Collapsed.
            if (Invert) value = !(bool)value;

            if ((bool)value)
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Collapsed;
        }
    }
}
