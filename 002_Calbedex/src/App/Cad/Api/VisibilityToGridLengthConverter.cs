/*
 * Turns a Visibility into a grid column or row size, taking the size from the string parameter. A
 * visible value yields an auto, star or pixel size. Anything else, including a non-string
 * parameter, yields zero.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace App.Cad.Api
{
	public sealed partial class VisibilityToGridLengthConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string text;
			if (value is Visibility && (Visibility)value == Visibility.Visible && parameter is string)
			{
				text = parameter as string;
			}
			else
			{
				return new GridLength(0.0);
			}
			// Exact match against one resolved string gives an auto size; exact match against the
			// other gives a single star.
			if (text.Equals(StringResolver.ResolveString(-1736904495)))
			{
				return new GridLength(0.0, GridUnitType.Auto);
			}
			if (text.Equals(StringResolver.ResolveString(-1736857625)))
			{
				return new GridLength(1.0, GridUnitType.Star);
			}
			// Text ending with that same resolved string has its final character dropped, and the
			// rest is parsed invariantly as the star weight; a non-numeric remainder throws.
			if (text.EndsWith(StringResolver.ResolveString(-1736857625)))
			{
				return new GridLength(double.Parse(text.Substring(0, text.Length - 1), CultureInfo.InvariantCulture), GridUnitType.Star);
			}
			// Any other text is read as a pixel width; parsing uses the invariant culture and throws
			// on bad input.
			return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
		}
	}
}
