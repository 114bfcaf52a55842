/*
 * Holds three lists for one grouping: primary asset records, sheet references and schedule
 * references. Each setter stores the list it is given rather than a copy, and each getter returns
 * null until its setter has run.
 */
using System.Collections.Generic;

public sealed class ElementGroups
{
    private List<AssetRecord> primaryItems;
    private List<ItemReference> sheets;
    private List<ItemReference> schedules;

    public List<AssetRecord> GetPrimaryItems()
    {
        return primaryItems;
    }

    public void SetPrimaryItems(List<AssetRecord> value)
    {
        primaryItems = value;
    }

    public List<ItemReference> GetSheets()
    {
        return sheets;
    }

    public void SetSheets(List<ItemReference> value)
    {
        sheets = value;
    }

    public List<ItemReference> GetSchedules()
    {
        return schedules;
    }

    public void SetSchedules(List<ItemReference> value)
    {
        schedules = value;
    }
}
