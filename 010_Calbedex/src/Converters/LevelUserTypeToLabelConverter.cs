/*
 * Maps a LevelUserTypeEnum value to a display label taken from Localizer.jqx. Each of the six
 * listed members has its own lookup key, and any other enum value uses a fallback key. Input that
 * is not this enum gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace Converters {
  public sealed class LevelUserTypeToLabelConverter :IValueConverter {
    public object Convert(object value, Type targetType, object parameter,CultureInfo culture) {
      // The type check also screens out null and boxed values of other types, which then fall
      // through to null.
      if(value is Calbedex.Plugins.Core.RPC.LevelUserTypeEnum) {
        switch((Calbedex.Plugins.Core.RPC.LevelUserTypeEnum) value) {
        case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Normal:
          return Localizer.jqx(-1912606392);
        case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.InsertedStorey:
          return Localizer.jqx(-1912606341);
        case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.TopStorey:
          return Localizer.jqx(-1912606355);
        case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Mezzanin:
          return Localizer.jqx(-1912606436);
        case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.CrawlSpace:
          return Localizer.jqx(-1912606451);
        case Calbedex.Plugins.Core.RPC.LevelUserTypeEnum.Parterre:
          return Localizer.jqx(-1912606429);
        }
        // Reached for enum values outside the six cases, such as an undefined integer cast to the
        // enum.
        return Localizer.jqx(-1912670583);
      }
      return null;
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      // The incoming value is returned as is, with no lookup from label back to enum.
      return value;
    }
  }
}
