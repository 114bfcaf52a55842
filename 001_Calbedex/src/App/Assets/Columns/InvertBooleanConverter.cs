/*
 * WPF value converter that negates a boolean in both directions, so a bound true displays as false
 * and an edited false writes back true; a value that is not a boxed bool makes the cast throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Assets.Columns
{
	internal sealed class InvertBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object result;
			if (!(bool)value)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object result;
			if (!(bool)value)
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
