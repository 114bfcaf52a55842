/*
 * Turns a boolean binding value into a WPF Visibility: true gives Visible and false gives
 * Collapsed. When Inverted is set, the input is negated first. Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace Converters {
  internal sealed class BoolToVisibilityConverter :IValueConverter {
    private bool inverted;
    public bool Inverted {
      get {
        return inverted;
      }
      set {
        if(inverted==value) {
          return;
        }
        inverted=value;
      }
    }
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      if(value==null) {
        return null;
      }
      if(Inverted) {
        // With Inverted set, true ends up Collapsed and false ends up Visible.
        value=!(bool) value;
      }
      if((bool) value) {
        return Visibility.Visible;
      }
      return Visibility.Collapsed;
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      // Binding.DoNothing tells WPF to leave the bound source unchanged when the target changes.
      return Binding.DoNothing;
    }
  }
}
