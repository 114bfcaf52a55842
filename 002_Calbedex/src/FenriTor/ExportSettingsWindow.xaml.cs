/*
 * Defines a value converter that inverts a bool in both directions, so true becomes false and
 * false becomes true, and a two-way binding round-trips unchanged.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.RPC;

namespace FenriTor
{
    internal sealed class NotSystemPropertiesConverter4 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the value is null or not a bool.
            if ((bool)value)
            {
                return false;
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return false;
            }
            return true;
        }
    }
}
