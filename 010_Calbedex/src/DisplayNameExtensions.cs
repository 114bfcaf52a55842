/*
 * Turns the two display enums into user-facing text, mostly from localized resources. Values with
 * no case in a switch throw, so each new enum member needs its own case here.
 */
using System;

internal static class DisplayNameExtensions
{
    public static string GetDisplayName(this DisplayKind type)
    {
        switch (type)
        {
            // These four kinds have no text of their own and show as an empty string.
            case DisplayKind.None:
            case DisplayKind.Unknown:
            case DisplayKind.Undefined:
            case DisplayKind.Mixed:
                return "";
            // This label is a fixed literal, so it stays the same in every language.
            case DisplayKind.Raw:
                return "Raw";
            case DisplayKind.Visual:
                return Resx.EstimationItem_QualityType_Visual;
            case DisplayKind.Lod200:
                return Resx.EstimationItem_QualityType_LOD200;
            case DisplayKind.Lod300:
                return Resx.EstimationItem_QualityType_LOD300;
            case DisplayKind.Lod350:
                return Resx.EstimationItem_QualityType_LOD350;
            case DisplayKind.Lod400:
                return Resx.EstimationItem_QualityType_LOD400;
            case DisplayKind.Other:
                return Resx.EstimationItem_QualityType_Other;
            // Any DisplayKind value without a case ends up here and throws
            // NotImplementedException.
            default:
                throw new NotImplementedException();
        }
    }

    public static string GetDisplayName(this DisplayStatus color)
    {
        switch (color)
        {
            // Only None and Red have names. Any other status throws.
            case DisplayStatus.None:
                return Resx.ProjectSettings_RevisionColor_default;
            case DisplayStatus.Red:
                return Resx.ProjectSettings_RevisionColor_red;
            default:
                throw new NotImplementedException();
        }
    }
}
