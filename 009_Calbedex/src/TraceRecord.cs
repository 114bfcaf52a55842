using System;
using System.Collections.Generic;

public sealed class TraceRecord
{
    public long StartTicks { get; set; }
    public long EndTicks { get; set; }
    public long ElapsedTicks { get; set; }
    public long ThreadId { get; set; }
    public string Label { get; set; }
    public List<MetadataEntry> GetItems()
    { return this.items; }
    public void SetItems(List<MetadataEntry> value)
    { items = value; }
    private List<MetadataEntry> items;
}
