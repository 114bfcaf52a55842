/*
 * Maps a bool binding value to WPF Visibility, true to Visible and false to Collapsed, with the
 * Invert property reversing that mapping.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace CyvaNixRevitAddin.CalbedexUtilities
{
  internal sealed partial class InvertBoolToVisibilityConverter : IValueConverter
  {
    private bool _invert;
    public bool Invert { get { return _invert; } set { if (_invert != value) _invert = value; } }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Null passes through unconverted, and any non-bool value throws InvalidCastException at the
      // cast.
      if (value == null)
        return null;
      if (_invert)
        value = !((bool) value);
      return (bool) value ? Visibility.Visible : Visibility.Collapsed;
    }
  }
}
