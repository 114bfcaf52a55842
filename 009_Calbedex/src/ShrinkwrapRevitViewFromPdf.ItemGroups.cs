/*
 * Holds primary and secondary file-location lists; a missing secondary list becomes empty, the
 * primary is stored as given, and getters return the stored lists, so callers' edits show through.
 */
using System.Collections.Generic;

internal sealed class ItemGroups
{
    private readonly List<FileLocation> _primaryItems;
    private readonly List<FileLocation> _secondaryItems;

    public ItemGroups(List<FileLocation> primaryItems, List<FileLocation> secondaryItems = null)
    {
        _primaryItems = primaryItems;
        _secondaryItems = secondaryItems ?? new List<FileLocation>();
    }

    public List<FileLocation> GetPrimaryItems()
    {
        return _primaryItems;
    }

    public List<FileLocation> GetSecondaryItems()
    {
        return _secondaryItems;
    }
}
