/*
 * Named group of mapping items with default and selected flags and one primary item.
 */
using System.Collections.Generic;

internal sealed class MappingGroup
{
    public string Name;
    public List<MappingItem> Items;
    public bool IsDefault;
    public bool IsSelected;
    public MappingItem Primary;
    public string Description;
}
