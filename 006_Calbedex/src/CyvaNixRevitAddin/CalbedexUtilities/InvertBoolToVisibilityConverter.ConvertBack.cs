using System;
using System.Globalization;
using System.Windows;

namespace CyvaNixRevitAddin.CalbedexUtilities
{
  internal sealed partial class InvertBoolToVisibilityConverter
  {
    // The way back of Convert: Visible is true, anything else false, inverted like Convert.
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return null;
      bool visible = (Visibility) value == Visibility.Visible;
      return _invert ? !visible : visible;
    }
  }
}
