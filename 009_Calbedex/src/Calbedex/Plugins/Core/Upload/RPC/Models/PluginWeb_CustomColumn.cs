namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;

/// <summary>
/// Column description sent to the web view, built from a BIM property by
/// PluginColumnFromBoxProperty.
/// </summary>
internal class PluginWeb_CustomColumn
{
    /// <summary>
    /// Columns default to visible, and the edit reason defaults to empty rather than null.
    /// </summary>
    private bool isVisible = true;
    private string? cannotEditColumnReason = string.Empty;

    private const int MinimumColumnWidth = 20;

    #region Properties

    /// <summary>Gets or sets the column title.					</summary>
    public string? Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    /// <summary>Gets or sets the property name to match in property list.	</summary>
    public string? MatchName
    {
        get { return this.matchName; }
        set { this.matchName = value; }
    }

    /// <summary>Gets or sets a value indicating whether the column is visible.			</summary>
    public bool IsVisible
    {
        get { return this.isVisible; }
        set { this.isVisible = value; }
    }

    /// <summary>Gets or sets the value type.										</summary>
    public PropertyDataType ValueType
    {
        get { return this.valueType; }
        set { this.valueType = value; }
    }

    /// <summary>Gets or sets the column width in pixels.							</summary>
    public int ColumnWidth
    {
        get { return this.columnWidth; }
        set { this.columnWidth = value; }
    }

    /// <summary>Gets or sets a value of all allowed types.							</summary>
    public List<ModelType>? Types
    {
        get { return this.types; }
        set { this.types = value; }
    }

    /// <summary>Gets or sets the id of the property definition master				</summary>
    public Identifier2 PropertyDefinitionMasterId
    {
        get { return this.propertyDefinitionMasterId; }
        set { this.propertyDefinitionMasterId = value; }
    }

    /// <summary>Gets or sets the sort priority of the column.				</summary>
    public int SortPriority
    {
        get { return this.sortPriority; }
        set { this.sortPriority = value; }
    }

    /// <summary>Gets or sets a value indicating whether the column can be sorted.					</summary>
    public bool AllowColumnSort
    {
        get { return this.allowColumnSort; }
        set { this.allowColumnSort = value; }
    }

    /// <summary>Gets or sets a value indicating whether the column is optional.</summary>
    public bool IsOptional
    {
        get { return this.isOptional; }
        set { this.isOptional = value; }
    }

    /// <summary>Gets or sets the property cannot edit reason.						</summary>
    public string? CannotEditColumnReason
    {
        get { return this.cannotEditColumnReason; }
        set { this.cannotEditColumnReason = value; }
    }
    #endregion
    #region Constructors

    /// <summary>Creates a <see cref="PluginWeb_CustomColumn"/> instance from a BIM property.</summary>
    public static PluginWeb_CustomColumn? PluginColumnFromBoxProperty(BoxProperty property)
    {
        var column = new PluginWeb_CustomColumn();
        // Widths below MinimumColumnWidth are raised to it, so a source width of 0 or 5 becomes 20
        // and 150 stays 150.
        column.ColumnWidth = Math.Max(property.GetColumnWidth(), MinimumColumnWidth);
        column.ValueType = property.GetPropertyType();
        column.Name = property.GetPropertyName();
        column.Types = property.GetRequiredForAssetTypes();
        column.PropertyDefinitionMasterId = property.GetMasterId();
        // MatchName is the master id prefixed with "object.", so master id 42 gives "object.42";
        // it is built from the same value as PropertyDefinitionMasterId.
        column.MatchName = $"object.{property.GetMasterId()}";
        // Every column built here starts visible, whatever the source property says.
        column.IsVisible = true;
        column.SortPriority = property.GetSortPriority();
        column.AllowColumnSort = property.CanSort();
        column.IsOptional = property.IsOptional();
        column.CannotEditColumnReason = property.GetNonEditableReason();
        return column;
    }
    #endregion

    private string? name;
    private string? matchName;
    private PropertyDataType valueType;
    private int columnWidth;
    private List<ModelType>? types;
    private Identifier2 propertyDefinitionMasterId;
    private int sortPriority;
    private bool allowColumnSort;
    private bool isOptional;
}
