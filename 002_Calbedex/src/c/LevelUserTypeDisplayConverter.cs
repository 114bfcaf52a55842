/*
 * Turns a level user type enum value into a display string for WPF bindings, fetching each string
 * from arv.kwh by a fixed integer key.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace c
{
	public sealed class LevelUserTypeDisplayConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any value that is not this enum, null included, yields null.
			if (value is Calbedex.Plugins.Core.RPC.LevelUserTypeEnum)
			{
				switch ((Calbedex.Plugins.Core.RPC.LevelUserTypeEnum)value)
				{
				case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Normal:
					return arv.kwh(1375178992);
				case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.InsertedStorey:
					return arv.kwh(1375178947);
				case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.TopStorey:
					return arv.kwh(1375178965);
				case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Mezzanin:
					return arv.kwh(1375178916);
				case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.CrawlSpace:
					return arv.kwh(1375178933);
				case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Parterre:
					return arv.kwh(1375178907);
				}
				// Values with no matching case fall back to a separate key.
				return arv.kwh(1375115057);
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns the input unchanged, so a two-way binding gets the display value back, not
			// an enum.
			return value;
		}
	}
}
