/*
 * Holds two lists of ServerCredentials and returns the stored lists themselves, so a caller who
 * changes a returned list changes the holder's list.
 */
using System.Collections.Generic;

internal sealed class DualListHolder
{
    private readonly List<ServerCredentials> primaryItems;

    private readonly List<ServerCredentials> secondaryItems;

    public DualListHolder(List<ServerCredentials> primaryItems, List<ServerCredentials> secondaryItems = null)
    {
        this.primaryItems = primaryItems;
        // An omitted or null secondary list becomes a new empty list, so GetSecondaryItems never
        // returns null; the primary list is stored as given.
        this.secondaryItems = secondaryItems ?? new List<ServerCredentials>();
    }

    public List<ServerCredentials> GetPrimaryItems()
    {
        return primaryItems;
    }

    public List<ServerCredentials> GetSecondaryItems()
    {
        return secondaryItems;
    }
}
