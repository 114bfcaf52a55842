using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Shared.Models;

internal sealed class PluginDataWrapper
{
    private readonly string _guid;
    private readonly Plugin_AbstractData _data;
    public IReadOnlyList<UploadTargetMatch> Items;
    public bool IsFlagged;

    public PluginDataWrapper(Plugin_AbstractData data, List<ReportEntryBase> entries)
    {
        _data = data;
        _guid = data.Guid;
        // Builds one match for each entry, in the same order; an empty list gives no items.
        Items = BuildItems(entries);
    }

    private List<UploadTargetMatch> BuildItems(List<ReportEntryBase> entries)
    {
        return entries.Select((entry, index) => CreateMatch(entry, index)).ToList();
    }

    public string GetGuid()
    {
        return _guid;
    }

    public Plugin_AbstractData GetData()
    {
        return _data;
    }

    private UploadTargetMatch CreateMatch(ReportEntryBase entry, int index)
    {
        // The match is labelled with the entry's zero-based position as a string, for example "0",
        // "1", "2".
        return new UploadTargetMatch(GetData(), entry, index.ToString());
    }
}
