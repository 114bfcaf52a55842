/*
 * Turns a boolean binding value into Visibility.Visible or Visibility.Collapsed. When Invert is
 * set the input is flipped first, so true maps to Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace App.Assets.Columns
{
    internal sealed partial class BoolToVisibilityConverter : IValueConverter
    {
        private bool invert;

        public bool Invert
        {
            get
            {
                return invert;
            }
            set
            {
                if (invert == value) return;
                invert = value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null input returns null rather than a Visibility. Any non-null value that is not a
            // bool throws on the cast.
            if (value == null) return null;
            if (Invert)
            {
                value = !(bool)value;
            }
            if ((bool)value)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
    }
}
