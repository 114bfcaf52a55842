using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Common.Extensions;
using Calbedex.Plugins.Core.Helpers;
using Calbedex.Plugins.Core.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_CustomColumn
{
    [ObfuscateField(true, ObfuscationType.Rename)]
    private const int MinimumColumnWidth = 20;
    
    public string Name { get; set; }               // User visible column name
    public string MatchName { get; set; }          // Internal unique id
    public bool IsVisible { get; set; } = true;    // Column visibility state
    public FieldKind ValueType { get; set; }        // The data type of the column
    public int ColumnWidth { get; set; }           
    public List<ContentKind> Types { get; set; }       // The file types to add the property on
    public EntityId PropertyDefinitionMasterId { get; set; }    // The property definition to add to the files
    public int SortPriority { get; set; }           // Prioritised ordering for default sorting
    public bool AllowColumnSort { get; set; }       // If the column should be sortable by clicking on the header
    public bool IsOptional { get; set; }            // If the value must be set on all files
    public string CannotEditColumnReason { get; set; } = string.Empty;

    /// <summary>
    /// Builds a dialog column from a box property, so the column stays tied to the property
    /// definition it came from.
    /// </summary>
    public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(BoxProperty property)
    {
        var column = new PluginWeb_CustomColumn();
        // Widths below 20 are raised to 20, so a property reporting 0 or 5 still gets a 20-wide
        // column.
        column.ColumnWidth = Math.Max(property.Width(), MinimumColumnWidth);   
        column.ValueType = property.DataType();
        column.Name = property.Title();
        column.Types = property.Types();
        column.PropertyDefinitionMasterId = property.PropertyMasterId();
        // The master id as text serves as the unique match key, so two columns from the same
        // property definition share one key.
        column.MatchName = $"{property.PropertyMasterId()}"; // Contains the PropertyDefinitionMasterID
        // Columns built from properties always start visible.
        column.IsVisible = true;
        column.SortPriority = property.SortPriority();
        column.AllowColumnSort = property.CanSort();
        column.IsOptional = property.IsOptional();
        column.CannotEditColumnReason = property.CustomNonEditableReason();
        return column;
    }
}
