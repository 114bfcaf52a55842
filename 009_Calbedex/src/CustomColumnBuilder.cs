/*
 * Builds plugin web custom column models from a box property and keeps a list of them keyed by
 * PropertyDefinitionMasterId. A column is added only when its id is absent, every column with the
 * id is removed, or the first one with the id is replaced by a freshly built column. Each list
 * helper first builds a candidate column with CreateCustomColumn and matches on its id alone. A
 * separate factory fills a dropdown entry from plain values.
 */
using System.Linq;
internal static class CustomColumnBuilder
{
    internal static Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn CreateCustomColumn(BoxPropertyValue property, int? columnWidth)
    {
        // A null width becomes 100 here. The list helpers below always pass a value, so through
        // them the width is 200 unless the caller supplies one.
        var result = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn
        {
            ColumnWidth = columnWidth ?? 100,
            MatchName = property.GetPropertyName(),
            ValueType = property.GetValueKind(),
            Name = property.GetPropertyName(),
            Types = property.GetItems(),
            PropertyDefinitionMasterId = property.GetPropertyDefinitionMasterID()
        };
        return result;
    }

    internal static bool TryAddColumn(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn> columns, BoxPropertyValue property, int? columnWidth)
    {
        // The column is built before the duplicate check, so the property is read even when
        // nothing ends up being added.
        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn pluginWeb_CustomColumn = CreateCustomColumn(property, columnWidth ?? 200);
        // All is true on an empty list, so the first column is always added.
        if (columns.All((Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn customColum) => (long)customColum.PropertyDefinitionMasterId != (long)pluginWeb_CustomColumn.PropertyDefinitionMasterId))
        {
            columns.Add(pluginWeb_CustomColumn);
            return true;
        }

        return false;
    }

    internal static bool RemoveColumn(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn> columns, BoxPropertyValue property)
    {
        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn removeColumn = CreateCustomColumn(property, 200);
        if (columns.All((Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn customColum) => (long)customColum.PropertyDefinitionMasterId != (long)removeColumn.PropertyDefinitionMasterId))
        {
            return false;
        }

        // RemoveAll drops every column carrying this id, not only the first, so any duplicates
        // already in the list are cleared as well.
        columns.RemoveAll((Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn customColum) => (long)customColum.PropertyDefinitionMasterId == (long)removeColumn.PropertyDefinitionMasterId);
        return true;
    }

    internal static bool ReplaceColumn(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn> columns, BoxPropertyValue property)
    {
        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn editColumn = CreateCustomColumn(property, 200);
        if (columns.All((Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn customColum) => (long)customColum.PropertyDefinitionMasterId != (long)editColumn.PropertyDefinitionMasterId))
        {
            return false;
        }

        // The All check above guarantees a match, so index is never -1 here. Only the first match
        // is replaced, and the new column has width 200 rather than the old column's width.
        int index = columns.FindIndex((Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn customColum) => (long)customColum.PropertyDefinitionMasterId == (long)editColumn.PropertyDefinitionMasterId);
        columns[index] = editColumn;
        return true;
    }

    internal static Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry CreateDropdownEntry(string key, string displayValue, string details, string id, int headlineGroupId, string headlineGroupName)
    {
        var result = new Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry
        {
            Key = key,
            Details = details,
            DisplayValue = displayValue,
            Id = id,
            HeadlineGroupId = headlineGroupId,
            HeadlineGroupName = headlineGroupName
        };
        return result;
    }
}
