/*
 * Describes one column of the upload table: its display and match names, value type, width, asset
 * types, property definition master id, sort priority, sortability, whether it is optional or
 * visible, and why editing may be blocked. Each property is a plain get/set over its field.
 * PluginColumnFromBoxProperty builds a column by reading each value from a BoxProperty once, using
 * the property name for both Name and MatchName.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_CustomColumn
{
	/// <summary>
	/// Lower bound for widths read from a BoxProperty: a reported width of 12 becomes 20, while 35
	/// stays 35.
	/// </summary>
	[ff]
	private const int MinimumColumnWidth = 20;

	private string name;

	private string matchName;

	private PropertyTypeEnum valueType;

	private int columnWidth;

	private List<AssetTypeEnum> types;

	private EntityId propertyDefinitionMasterId;

	private int sortPriority;

	private bool allowColumnSort;

	private bool isOptional;

	/// <summary>
	/// Columns start visible, and the factory also sets this to true explicitly.
	/// </summary>
	private bool isVisible = true;

	/// <summary>
	/// Starts as an empty string rather than null, so readers can use it before anything is
	/// assigned.
	/// </summary>
	private string cannotEditColumnReason = string.Empty;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string MatchName
	{
		get
		{
			return matchName;
		}
		set
		{
			matchName = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public PropertyTypeEnum ValueType
	{
		get
		{
			return valueType;
		}
		set
		{
			valueType = value;
		}
	}

	public int ColumnWidth
	{
		get
		{
			return columnWidth;
		}
		set
		{
			columnWidth = value;
		}
	}

	public List<AssetTypeEnum> Types
	{
		get
		{
			return types;
		}
		set
		{
			types = value;
		}
	}

	public EntityId PropertyDefinitionMasterId
	{
		get
		{
			return propertyDefinitionMasterId;
		}
		set
		{
			propertyDefinitionMasterId = value;
		}
	}

	public int SortPriority
	{
		get
		{
			return sortPriority;
		}
		set
		{
			sortPriority = value;
		}
	}

	public bool AllowColumnSort
	{
		get
		{
			return allowColumnSort;
		}
		set
		{
			allowColumnSort = value;
		}
	}

	public bool IsOptional
	{
		get
		{
			return isOptional;
		}
		set
		{
			isOptional = value;
		}
	}

	public string CannotEditColumnReason
	{
		get
		{
			return cannotEditColumnReason;
		}
		set
		{
			cannotEditColumnReason = value;
		}
	}

	public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(BoxProperty property)
	{
		// Types comes from AssetTypeParser converting the property's required asset types.
		// MatchName starts equal to Name, so changing one later does not change the other.
		PluginWeb_CustomColumn obj = new PluginWeb_CustomColumn
		{
			ColumnWidth = Math.Max(property.GetColumnWidth(), MinimumColumnWidth),
			ValueType = property.GetPropertyType(),
			Name = property.GetPropertyName(),
			Types = AssetTypeParser.ToAssetTypes(property.GetRequiredForAssetTypes()),
			PropertyDefinitionMasterId = property.GetMasterId(),
			MatchName = property.GetPropertyName(),
			IsVisible = true,
			SortPriority = property.GetSortPriority(),
			AllowColumnSort = property.CanSort(),
			IsOptional = property.IsOptional(),
			CannotEditColumnReason = property.GetNonEditableReason()
		};
		return obj;
	}
}
