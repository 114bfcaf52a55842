/*
 * Turns a LevelUserType value into a readable label for display. It is a one-way converter:
 * ConvertBack hands its input back unchanged, so a label is never turned back into an enum value.
 */
using System;
using System.Globalization;
using Calbedex.Plugins.Core.Client.Bim.Models;

namespace App.Assets.Columns {
    public sealed class LevelUserTypeConverter : System.Windows.Data.IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Any value that is not a LevelUserType, including null, converts to null.
            if (value is LevelUserType userType) {
                switch (userType) {
                    case LevelUserType.Normal:
                        return "Normal";
                    case LevelUserType.InsertedStorey:
                        return "Inserted storey";
                    case LevelUserType.TopStorey:
                        return "Top storey";
                    case LevelUserType.Mezzanin:
                        return "Mezzanin";
                    case LevelUserType.CrawlSpace:
                        return "Crawl space";
                    case LevelUserType.Parterre:
                        return "Parterre";
                    default:
                        // Reached for an enum value outside the listed cases, such as an integer
                        // cast to LevelUserType that has no name.
                        return "!error!";
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }
    }
}
