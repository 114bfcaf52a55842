/*
 * Turns a LevelUserTypeEnum value into display text from SupportingDataWPFText for WPF bindings.
 * Convert gives each of the six named members its own string, gives any other enum value the
 * undefined text, and returns null for input that is not the enum. ConvertBack returns the value
 * unchanged.
 */
using System;
using System.Windows.Data;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Revit2019Plugin.Resources;

namespace UploadUi
{
    public sealed class LevelUserTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type test is false for null, so a null source falls through to the null result.
            if (value is LevelUserTypeEnum)
            {
                var type = (LevelUserTypeEnum)value;
                switch (type)
                {
                    case LevelUserTypeEnum.Normal:
                        return SupportingDataWPFText.LevelUserTypeEnumNormal;
                    case LevelUserTypeEnum.InsertedStorey:
                        return SupportingDataWPFText.LevelUserTypeEnumInsertedStorey;
                    case LevelUserTypeEnum.TopStorey:
                        return SupportingDataWPFText.LevelUserTypeEnumTopStorey;
                    case LevelUserTypeEnum.Mezzanin:
                        return SupportingDataWPFText.LevelUserTypeEnumMezzanin;
                    case LevelUserTypeEnum.CrawlSpace:
                        return SupportingDataWPFText.LevelUserTypeEnumCrawlSpace;
                    case LevelUserTypeEnum.Parterre:
                        return SupportingDataWPFText.LevelUserTypeEnumParterre;
                    // Reached by enum values outside the six named members, such as an integer
                    // cast to the enum.
                    default:
                        return SupportingDataWPFText.LevelUserTypeEnumUndefined;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no reverse mapping, a displayed string comes back as a string, not as an enum.
            return value;
        }
    }
}
