/*
 * Translates level usage types between the API client's enum and LevelKind in both directions by
 * matching the eight member names one to one. Any value outside those eight, such as an undefined
 * number cast to either enum, comes back as Unknown, so a round trip preserves only the named
 * members.
 */
using CalbedexLevelUsageType = BimApiClient.LevelUserTypeEnum;

internal static class UserTypeConverter
{
    public static LevelKind ToUserTypeCode(this CalbedexLevelUsageType e)
    {
        switch (e)
        {
            case CalbedexLevelUsageType.Invalid:
                return LevelKind.Invalid;
            case CalbedexLevelUsageType.Unknown:
                return LevelKind.Unknown;
            case CalbedexLevelUsageType.Normal:
                return LevelKind.Normal;
            case CalbedexLevelUsageType.InsertedStorey:
                return LevelKind.InsertedStorey;
            case CalbedexLevelUsageType.TopStorey:
                return LevelKind.TopStorey;
            case CalbedexLevelUsageType.Mezzanin:
                return LevelKind.Mezzanin;
            case CalbedexLevelUsageType.CrawlSpace:
                return LevelKind.CrawlSpace;
            case CalbedexLevelUsageType.Parterre:
                return LevelKind.Parterre;
        }
        // This is reached only for values with no case above. Invalid has its own case, so it
        // stays Invalid rather than folding into Unknown.
        return LevelKind.Unknown;
    }
    public static CalbedexLevelUsageType ToUserType(this LevelKind e)
    {
        switch (e)
        {
            case LevelKind.Invalid:
                return CalbedexLevelUsageType.Invalid;
            case LevelKind.Unknown:
                return CalbedexLevelUsageType.Unknown;
            case LevelKind.Normal:
                return CalbedexLevelUsageType.Normal;
            case LevelKind.InsertedStorey:
                return CalbedexLevelUsageType.InsertedStorey;
            case LevelKind.TopStorey:
                return CalbedexLevelUsageType.TopStorey;
            case LevelKind.Mezzanin:
                return CalbedexLevelUsageType.Mezzanin;
            case LevelKind.CrawlSpace:
                return CalbedexLevelUsageType.CrawlSpace;
            case LevelKind.Parterre:
                return CalbedexLevelUsageType.Parterre;
        }
        // Uses the same fallback as ToUserTypeCode, keeping the two mappings symmetric.
        return CalbedexLevelUsageType.Unknown;
    }

}
