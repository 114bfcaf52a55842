/*
 * Translates level user types between the app's LevelUserType and the two client enums,
 * BimApiClient.LevelUserTypeEnum and CadModelClient.LevelUserTypeEnum, in both directions. Every
 * switch pairs the same eight namesake members. Converting a value from one client enum into
 * LevelUserType and then out to the other client enum keeps the same member. A value with no case
 * ends in UnknownEnumMappingException instead of a fallback. So a member added to any of the three
 * enums needs a case in each of the four switches, or it will throw at runtime.
 */
using App.Assets.Columns;
using Calbedex.Plugins.Core.Client.Bim.Models;

static class LevelUserTypeExtensions
{
    /// <summary>
    /// Each member maps to its namesake; a value outside the eight listed throws
    /// UnknownEnumMappingException rather than falling back to Unknown.
    /// </summary>
    public static LevelUserType ToLevelUserType(this BimApiClient.LevelUserTypeEnum type)
    {
        switch (type)
        {
            case BimApiClient.LevelUserTypeEnum.Invalid:
                return LevelUserType.Invalid;
            case BimApiClient.LevelUserTypeEnum.Unknown:
                return LevelUserType.Unknown;
            case BimApiClient.LevelUserTypeEnum.Normal:
                return LevelUserType.Normal;
            case BimApiClient.LevelUserTypeEnum.InsertedStorey:
                return LevelUserType.InsertedStorey;
            case BimApiClient.LevelUserTypeEnum.TopStorey:
                return LevelUserType.TopStorey;
            case BimApiClient.LevelUserTypeEnum.Mezzanin:
                return LevelUserType.Mezzanin;
            case BimApiClient.LevelUserTypeEnum.CrawlSpace:
                return LevelUserType.CrawlSpace;
            case BimApiClient.LevelUserTypeEnum.Parterre:
                return LevelUserType.Parterre;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(type);
        }
    }

    /// <summary>
    /// Does the same eight-way mapping as the BimApiClient overload, but for the CAD client's enum.
    /// The compiler picks between the two overloads by the receiver's type.
    /// </summary>
    public static LevelUserType ToLevelUserType(this CadModelClient.LevelUserTypeEnum type)
    {
        switch (type)
        {
            case CadModelClient.LevelUserTypeEnum.Invalid:
                return LevelUserType.Invalid;
            case CadModelClient.LevelUserTypeEnum.Unknown:
                return LevelUserType.Unknown;
            case CadModelClient.LevelUserTypeEnum.Normal:
                return LevelUserType.Normal;
            case CadModelClient.LevelUserTypeEnum.InsertedStorey:
                return LevelUserType.InsertedStorey;
            case CadModelClient.LevelUserTypeEnum.TopStorey:
                return LevelUserType.TopStorey;
            case CadModelClient.LevelUserTypeEnum.Mezzanin:
                return LevelUserType.Mezzanin;
            case CadModelClient.LevelUserTypeEnum.CrawlSpace:
                return LevelUserType.CrawlSpace;
            case CadModelClient.LevelUserTypeEnum.Parterre:
                return LevelUserType.Parterre;
            default:
                // An integer cast into the CAD enum with no matching member, such as
                // (CadModelClient.LevelUserTypeEnum)42, lands here, and the offending value is
                // passed to the exception.
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(type);
        }
    }

    /// <summary>
    /// Reverses the BimApiClient overload: LevelUserType.TopStorey becomes
    /// BimApiClient.LevelUserTypeEnum.TopStorey. Running a value through both methods returns the
    /// starting member for each of the eight.
    /// </summary>
    public static BimApiClient.LevelUserTypeEnum ToLevelUserTypeEnum(this LevelUserType type)
    {
        switch (type)
        {
            case LevelUserType.Invalid:
                return BimApiClient.LevelUserTypeEnum.Invalid;
            case LevelUserType.Unknown:
                return BimApiClient.LevelUserTypeEnum.Unknown;
            case LevelUserType.Normal:
                return BimApiClient.LevelUserTypeEnum.Normal;
            case LevelUserType.InsertedStorey:
                return BimApiClient.LevelUserTypeEnum.InsertedStorey;
            case LevelUserType.TopStorey:
                return BimApiClient.LevelUserTypeEnum.TopStorey;
            case LevelUserType.Mezzanin:
                return BimApiClient.LevelUserTypeEnum.Mezzanin;
            case LevelUserType.CrawlSpace:
                return BimApiClient.LevelUserTypeEnum.CrawlSpace;
            case LevelUserType.Parterre:
                return BimApiClient.LevelUserTypeEnum.Parterre;
            default:
                // A LevelUserType outside the eight listed members, for example one cast from an
                // unmapped integer, throws here instead of being mapped to Unknown.
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(type);
        }
    }

    /// <summary>
    /// Reverses the CadModelClient overload. It needs a name of its own because this method and
    /// ToLevelUserTypeEnum share a receiver type and differ only in return type, which C# can't
    /// overload on.
    /// </summary>
    public static CadModelClient.LevelUserTypeEnum ToAlternateLevelUserTypeEnum(this LevelUserType type)
    {
        switch (type)
        {
            case LevelUserType.Invalid:
                return CadModelClient.LevelUserTypeEnum.Invalid;
            case LevelUserType.Unknown:
                return CadModelClient.LevelUserTypeEnum.Unknown;
            case LevelUserType.Normal:
                return CadModelClient.LevelUserTypeEnum.Normal;
            case LevelUserType.InsertedStorey:
                return CadModelClient.LevelUserTypeEnum.InsertedStorey;
            case LevelUserType.TopStorey:
                return CadModelClient.LevelUserTypeEnum.TopStorey;
            case LevelUserType.Mezzanin:
                return CadModelClient.LevelUserTypeEnum.Mezzanin;
            case LevelUserType.CrawlSpace:
                return CadModelClient.LevelUserTypeEnum.CrawlSpace;
            case LevelUserType.Parterre:
                return CadModelClient.LevelUserTypeEnum.Parterre;
            default:
                // Same rule as the other three switches: an unlisted value throws and carries the
                // value that failed.
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(type);
        }
    }
}
