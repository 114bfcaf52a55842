/*
 * Holds two lists, TaskRecord and ValueBox2, by reference: each setter replaces the stored list
 * without copying, each getter returns that same instance, and both are null until set.
 */
using System.Collections.Generic;

public sealed class ItemListStore
{
    private List<TaskRecord> _apps;

    private List<ValueBox2> _pluginVersions;

    public List<TaskRecord> GetPrimaryItems()
    {
        return _apps;
    }

    public void SetPrimaryItems(List<TaskRecord> apps)
    {
        _apps = apps;
    }

    public List<ValueBox2> GetSecondaryItems()
    {
        return _pluginVersions;
    }

    public void SetSecondaryItems(List<ValueBox2> pluginVersions)
    {
        _pluginVersions = pluginVersions;
    }

}
