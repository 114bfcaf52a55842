using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Helper methods to create PluginWeb_CustomColumn instances from different identifier contexts.
/// </summary>
internal static class ColumnHelper
{
    /// <summary>
    /// Creates a PluginWeb_CustomColumn from a property context.
    /// </summary>
    /// <param name="context">The property context information.</param>
    /// <param name="columnWidth">Optional column width parameter.</param>
    /// <returns>A configured PluginWeb_CustomColumn instance.</returns>
    internal static PluginWeb_CustomColumn CreateColumn(BoxCadProperty context, int? columnWidth)
    {
        // MatchName and Name both come from the same property call, so a column always matches on
        // its own display name.
        var column = new PluginWeb_CustomColumn
        {
            MatchName = context.GetPropertyName(),
            ValueType = context.GetValueKind(),
            Name = context.GetPropertyName(),
            ColumnWidth = columnWidth ?? 100,
            Types = context.GetItems(),
            PropertyDefinitionMasterId = context.GetPropertyDefinitionMasterID()
        };
        return column;
    }

    /// <summary>
    /// Tries to add a column; returns false if a column with the same propertyDefinitionMasterId already exists.
    /// </summary>
    /// <param name="columns">The existing column list to modify.</param>
    /// <param name="internalContext">The context information for the column to add.</param>
    /// <param name="columnWidth">Optional column width parameter.</param>
    /// <returns>True if the column was added successfully, false if it already exists.</returns>
    internal static bool AddColumnIfUnique(System.Collections.Generic.List<PluginWeb_CustomColumn> columns, BoxCadProperty internalContext, int? columnWidth)
    {
        // Width defaults to 200 here rather than the 100 that CreateColumn would apply, so columns
        // added through this path start wider.
        var newColumn = CreateColumn(internalContext, columnWidth ?? 200);
        // Uniqueness is decided only by PropertyDefinitionMasterId; a column with the same name
        // but a different id is still added.
        if (columns.All(w => w.PropertyDefinitionMasterId != newColumn.PropertyDefinitionMasterId))
        {
            columns.Add(newColumn);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Removes a column if it exists; returns false if it wasn't found.
    /// </summary>
    /// <param name="columns">The existing column list to modify.</param>
    /// <param name="internalContext">The context information for the column to remove.</param>
    /// <returns>True if the column was removed successfully, false if it wasn't found.</returns>
    internal static bool RemoveColumn(System.Collections.Generic.List<PluginWeb_CustomColumn> columns, BoxCadProperty internalContext)
    {
        // The width is irrelevant here; the column is built only to read its
        // PropertyDefinitionMasterId for matching.
        var column = CreateColumn(internalContext, 200);
        if (!columns.Any(w => w.PropertyDefinitionMasterId == column.PropertyDefinitionMasterId))
        {
            // The list is left untouched when no column matches, so a false result means nothing
            // changed.
            return false;
        }
        // RemoveAll drops every column with this id, so duplicates that entered by other means are
        // cleared too.
        columns.RemoveAll(w => w.PropertyDefinitionMasterId == column.PropertyDefinitionMasterId);
        return true;
    }

    /// <summary>
    /// Tries to update a column if it exists; returns false if it wasn't found.
    /// </summary>
    /// <param name="columns">The existing column list to modify.</param>
    /// <param name="internalContext">The context information for the column to update.</param>
    /// <returns>True if the column was updated successfully, false if it wasn't found.</returns>
    internal static bool ReplaceColumn(System.Collections.Generic.List<PluginWeb_CustomColumn> columns, BoxCadProperty internalContext)
    {
        // A replacement always gets width 200, so any width the existing column had is lost.
        var newColumn = CreateColumn(internalContext, 200);
        if (columns.All(w => w.PropertyDefinitionMasterId != newColumn.PropertyDefinitionMasterId))
        {
            return false;
        }
        // The earlier check guarantees a match, so index is never -1 here. Only the first match is
        // replaced, and it keeps its position in the list.
        var index = columns.FindIndex(w => w.PropertyDefinitionMasterId == newColumn.PropertyDefinitionMasterId);
        columns[index] = newColumn;
        return true;
    }

    /// <summary>
    /// Creates a BoxPropertyDropdownEntry from property data and identifier information.
    /// </summary>
    /// <param name="key">The property key.</param>
    /// <param name="value">The property value.</param>
    /// <param name="details">The property details.</param>
    /// <param name="propertyDefinitionMasterId">The property definition master ID.</param>
    /// <param name="headlineGroupId">The headline group ID.</param>
    /// <param name="headlineGroupName">The headline group name.</param>
    /// <returns>A configured BoxPropertyDropdownEntry instance.</returns>
    internal static Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry CreateDropdownEntry(string key, string value, string details, string propertyDefinitionMasterId, int headlineGroupId, string headlineGroupName)
    {
        // The property definition master id becomes the entry's Id, the same key the column
        // helpers match on.
        var entry = new Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry
        {
            Key = key,
            Details = details,
            DisplayValue = value,
            Id = propertyDefinitionMasterId,
            HeadlineGroupId = headlineGroupId,
            HeadlineGroupName = headlineGroupName
        };

        return entry;
    }
}
