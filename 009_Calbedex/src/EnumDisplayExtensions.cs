/*
 * Turns ContentCategory and ResultKind values into display text through StringTable ids, and
 * throws ArgumentOutOfRangeException for any value that has no mapping.
 */
using System;

internal static class EnumDisplayExtensions
{
    public static string GetDisplayName(this ContentCategory m)
    {
        // TransactionBlock, TransactionFailure, SlingConstructionProcessItemParsingFailure and
        // UploadWasDeactivated share one string id, so all four get the same text.
        return StringTable.Get(m switch
        {
            ContentCategory.TransactionBlock => 1874181606,
            ContentCategory.BackReferenceNotExists => 1874181532,
            ContentCategory.BackReferenceNoEntries => 1874181524,
            ContentCategory.DraheimFacilityMissing => 1874181515,
            ContentCategory.DraheimContractMissing => 1874181507,
            ContentCategory.MissingEincheckungExported => 1874181560,
            ContentCategory.BrokenConfigurationReference => 1874181550,
            ContentCategory.MissingAccessToDraheim => 1874181539,
            ContentCategory.TransactionFailure => 1874181606,
            ContentCategory.SlingConstructionProcessItemParsingFailure => 1874181606,
            ContentCategory.UploadWasDeactivated => 1874181606,
            _ => throw new ArgumentOutOfRangeException(nameof(m))
        });
    }

    public static string GetDisplayName(this ResultKind m)
    {
        ResultKind e = m;
        // The zero value is handled first. Of the nonzero values only Copper_Mw has text; every
        // other value falls through to the throw.
        if (e != 0)
        {
            if (e == ResultKind.Copper_Mw)
            {
                return StringTable.Get(1874181457);
            }
        }
        else
        {
            return StringTable.Get(1874181466);
        }

        throw new ArgumentOutOfRangeException(nameof(m));
    }
}
