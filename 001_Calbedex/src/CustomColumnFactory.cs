/*
 * Builds and maintains a list of custom grid columns made from box properties, treating
 * PropertyDefinitionMasterId as each column's identity. Adding skips an id already present,
 * removing drops every column with that id, and replacing swaps a freshly built column in at the
 * first match. It also builds dropdown entries from four strings.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;

internal static class CustomColumnFactory
{
    /// <summary>
    /// Name and MatchName both come from PropertyName; a null width becomes 100 here.
    /// </summary>
    internal static PluginWeb_CustomColumn CreateColumn(CAD_BoxProperty property, int? columnWidth)
    {
        return new PluginWeb_CustomColumn
        {
            ColumnWidth = columnWidth.GetValueOrDefault(100),
            MatchName = property.PropertyName,
            ValueType = property.PropertyType,
            Name = property.PropertyName,
            Types = property.RequiredForAssetTypes,
            PropertyDefinitionMasterId = property.PropertyDefinitionMasterID
        };
    }

    internal static bool TryAddColumn(List<PluginWeb_CustomColumn> columns, CAD_BoxProperty property, int? columnWidth)
    {
        // A null width is turned into 200 before CreateColumn runs, so CreateColumn's own default
        // of 100 never applies on this path.
        var column = CreateColumn(property, columnWidth.GetValueOrDefault(200));
        if (columns.All(c => (long)c.PropertyDefinitionMasterId != (long)column.PropertyDefinitionMasterId))
        {
            columns.Add(column);
            return true;
        }
        return false;
    }

    internal static bool TryRemoveColumn(List<PluginWeb_CustomColumn> columns, CAD_BoxProperty property)
    {
        var column = CreateColumn(property, 200);
        if (columns.All(c => (long)c.PropertyDefinitionMasterId != (long)column.PropertyDefinitionMasterId))
        {
            return false;
        }
        // Removes all columns carrying the id, not only the first.
        columns.RemoveAll(c => (long)c.PropertyDefinitionMasterId == (long)column.PropertyDefinitionMasterId);
        return true;
    }

    internal static bool TryReplaceColumn(List<PluginWeb_CustomColumn> columns, CAD_BoxProperty property)
    {
        var column = CreateColumn(property, 200);
        if (columns.All(c => (long)c.PropertyDefinitionMasterId != (long)column.PropertyDefinitionMasterId))
        {
            return false;
        }
        // The All check above guarantees a match, so index is never -1 here; only the first
        // matching column is replaced, and its width becomes 200.
        int index = columns.FindIndex(c => (long)c.PropertyDefinitionMasterId == (long)column.PropertyDefinitionMasterId);
        columns[index] = column;
        return true;
    }

    internal static CAD_DropdownEntry CreateDropdownEntry(string key, string displayValue, string details, string id)
    {
        return new CAD_DropdownEntry
        {
            Key = key,
            Details = details,
            DisplayValue = displayValue,
            Id = id
        };
    }
}
