/*
 * Wraps one CAD_BoxProperty as an upload property, passing its name, id, type and asset types
 * straight through and writing values into each file's PluginWeb_Property. ApplyDiscipline looks
 * up the dropdown mapping for this property's key and fills each uploaded file that carries the
 * property, using either a per-file filename reference or an externally loaded value. Every value
 * goes through AssignValue, which converts it by property type. TryGetErrorMessage checks the same
 * mapping to decide editability, and ApplyRequiredFlag uses IsRequiredForFolder to mark the value
 * required from the file's Box folder.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;


internal sealed class BoxCustomProperty : PluginPropertyBase
{
	private readonly CAD_BoxProperty boxProperty;

	private readonly int maxLength;

	private readonly int sortIndex;

	/// <summary>
	/// The priority argument becomes SortIndex, and apiOrder is stored in maxLength, which
	/// RelativePriority returns; with the defaults that gives SortIndex 99 and RelativePriority
	/// 100.
	/// </summary>
	public BoxCustomProperty(CAD_BoxProperty property, int priority = 99, int apiOrder = 100)
	{
		boxProperty = property;
		sortIndex = priority;
		maxLength = apiOrder;
	}

	public override string PropertyName
	{
		get { return boxProperty.PropertyName; }
	}

	public override EntityId DefinitionMasterId
	{
		get { return boxProperty.PropertyDefinitionMasterID; }
	}

	public override List<AssetType> RequiredAssetTypes
	{
		get { return AssetTypeConverter.FromRpc(boxProperty.RequiredForAssetTypes); }
	}

	public override int RelativePriority
	{
		get { return maxLength; }
	}

	public override int SortIndex
	{
		get { return sortIndex; }
	}

	public override bool IsVisible
	{
		get { return isPropertyPermittedPropertyType(boxProperty); }
	}

	public override PropertyTypeEnum PropertyType
	{
		get { return boxProperty.PropertyType; }
	}

	public override PluginWeb_Property CreatePluginWeb_Property()
	{
		return PluginWeb_Property.From(boxProperty);
	}

	public override bool TryGetErrorMessage(UploadContext context, PluginWeb_File file, out string errorMessage)
	{
		string key = PropertyNameResolver.GetKey(DefinitionMasterId);
		string errorMessage2;
		// If this key has a mapping whose name does not contain "File Name (Native)", the method
		// returns false with a formatted message. In every other case the result follows only
		// IsEditable.
		if (context.GetUploadData().DropdownDetails.TryGetPropertyMapping(key, out errorMessage2))
		{
			if (!errorMessage2.Contains("File Name (Native)"))
			{
				ValueHolder holder = ConfigFactory.Create();
				errorMessage = ResourceText.Get(StringTable.Get(-1556177909), new object[] { holder.ToString(), errorMessage2 });
				return false;
			}
		}
		// An editable property yields true with an empty message; a non-editable one yields false
		// with a fixed text.
		errorMessage = (boxProperty.IsEditable ? string.Empty : "This property is not editable by the plugin");
		return boxProperty.IsEditable;
	}

	public override bool IsRequiredForFolder(List<PluginWeb_Folder> foldersInProject, PluginWeb_File file)
	{
		if (file?.BoxData?.FolderId == null || foldersInProject == null || foldersInProject.Count <= 0)
		{
			return false;
		}
		// Only the first folder in the list is searched, so that entry is treated as the root that
		// holds the file's folder.
		PluginWeb_Folder pluginWeb_Folder = FolderLookup.FindChildFolder(foldersInProject[0], file.BoxData.FolderId.Value);
		if (pluginWeb_Folder == null)
		{
			return false;
		}
		// && binds tighter than ||, so drawings and views are checked against
		// RequiredDrawingMetaData and models against RequiredModelMetaData; any other asset type
		// yields false.
		return (file.FileAssetType == AssetType.Drawing || file.FileAssetType == AssetType.View) && pluginWeb_Folder.RequiredDrawingMetaData.Contains(DefinitionMasterId) || (file.FileAssetType == AssetType.Model && pluginWeb_Folder.RequiredModelMetaData.Contains(DefinitionMasterId));
	}

	public override bool HasAnyValue(UploadContext context)
	{
		return true;
	}

	public override void ApplyDiscipline(UploadContext context, List<PluginWeb_File> filesToBeUploaded)
	{
		string key = PropertyNameResolver.GetKey(DefinitionMasterId);
		string errorMessage;
		if (!context.GetUploadData().DropdownDetails.TryGetPropertyMapping(key, out errorMessage))
		{
			return;
		}
		if (errorMessage.Equals("File Name (Native)") || errorMessage.Equals("File Name (Full)"))
		{
			return;
		}
		// The mapped name is resolved to a definition master id by exact match on Value; num stays
		// null when no entry matches.
		EntityId? num = PropertyCache.GetPropertyDefinitionMasters().Find((KeyValueRPC_IDString entry) => entry.Value == errorMessage)?.Key;
		Dictionary<string, string> fileReferences = new Dictionary<string, string>();
		// Only an unmatched name fills fileReferences, so a matched name leaves the dictionary
		// empty and every file falls through to the external load.
		if (!num.HasValue)
		{
			Logger.LogWarning("Native property '" + key + "' is set with a property name '" + errorMessage, null);
			fileReferences = context.GetProjectHierarchy().GetBoxFilenameReferenceForCustomPropertyName(errorMessage);
		}
		foreach (PluginWeb_File filesPhysicallyLoaded in filesToBeUploaded)
		{
			PluginWeb_Property fileProperty = GetFileProperty(filesPhysicallyLoaded);
			if (fileProperty == null)
			{
				continue;
			}
			// Example: with no matching definition and no reference for a file's NativeFileGuid,
			// value stays null and the file gets an empty string; with a matching definition,
			// LoadBoxFileProperty supplies the value.
			if (!fileReferences.TryGetValue(filesPhysicallyLoaded.NativeFileGuid, out var value) && num.HasValue)
			{
				value = ExternalValueLoader.LoadBoxFileProperty(filesPhysicallyLoaded, num.Value);
			}
			AssignValue(fileProperty, value ?? string.Empty);
		}
	}

	protected override bool TrySetValue(UploadContext context, PluginWeb_File file, PluginWeb_Property fileProperty, object value, ref string reason)
	{
		if (fileProperty != null)
		{
			AssignValue(fileProperty, value);
			return true;
		}
		return false;
	}

	public override List<CustomPropertyId> GetCustomPropertyIds()
	{
		return new List<CustomPropertyId> { CustomPropertyId.BoxFolderPropertyConfig };
	}

	protected override void ApplyRequiredFlag(UploadContext context, PluginPropertyBase property, PluginWeb_File file, object value)
	{
		// Only a property whose definition id is -996 triggers the update. A null context gives a
		// null folder list, which IsRequiredForFolder turns into not required.
		if (property != null && (long)property.DefinitionMasterId == -996L)
		{
			PluginWeb_Property fileProperty = GetFileProperty(file);
			if (fileProperty != null)
			{
				fileProperty.IsRequired = IsRequiredForFolder(context?.GetUploadData()?.GetAllFolders(), file);
			}
		}
	}

	/// <summary>
	/// Conversion errors are logged with the value and property and not rethrown, so a failed
	/// assignment does not stop the caller's loop.
	/// </summary>
	private void AssignValue(PluginWeb_Property property, object value)
	{
		try
		{
			switch (boxProperty.PropertyType)
			{
			case PropertyTypeEnum.Text:
				property.TextValue = Convert.ToString(value);
				break;
			case PropertyTypeEnum.Date:
				// A value that is neither a DateTime nor date text leaves DateTimeValue null and
				// TextValue empty.
				DateTime parsedDate;
				// A boxed DateTime is used as is; anything else is turned into a string and parsed
				// with DateTime.TryParse under the current culture.
				property.DateTimeValue = value as DateTime? ?? (DateTime.TryParse(Convert.ToString(value), out parsedDate) ? parsedDate : (DateTime?)null);
				property.TextValue = property.DateTimeValue.HasValue ? property.DateTimeValue.Value.ToLongDateString() : string.Empty;
				break;
			case PropertyTypeEnum.Enum:
			{
				if (property?.DropdownValue?.Entries == null)
				{
					Logger.LogError("Failed to assign value: " + property?.PropertyName + " - The property is not an enum or has no values", null);
					break;
				}
				// Entries are matched by Key against the value's string form; no match leaves
				// SelectedEntry null and TextValue empty.
				string selectedKey = Convert.ToString(value);
				property.DropdownValue.SelectedEntry = property.DropdownValue.Entries.Find((CAD_DropdownEntry entry) => entry.Key == selectedKey);
				property.TextValue = property.DropdownValue.SelectedEntry?.DisplayValue ?? string.Empty;
				break;
			}
			default:
				Logger.LogInfo(string.Format("Warning - PropertyType not implemented: {0}", boxProperty.PropertyType), null);
				break;
			}
		}
		catch (Exception ex)
		{
			Logger.LogException(string.Format("Failed to assign value: '{0}' to propety: {1} - {2}", value, property?.PropertyName, property?.PropertyType), ex);
		}
	}

	/// <summary>
	/// Each type is returned in its own form: Text gives TextValue, Date gives the DateTime's
	/// default string or null, and Enum gives the selected entry's ToString or null. A missing
	/// property or an unhandled type gives an empty string.
	/// </summary>
	public override string GetDisplayValue(PluginWeb_File file)
	{
		PluginWeb_Property fileProperty = GetFileProperty(file);
		if (fileProperty == null)
		{
			return string.Empty;
		}
		switch (boxProperty.PropertyType)
		{
		default:
			Logger.LogInfo(string.Format("Warning - PropertyType not implemented: {0}", boxProperty.PropertyType), null);
			return string.Empty;
		case PropertyTypeEnum.Text:
			return fileProperty.TextValue;
		case PropertyTypeEnum.Date:
		{
			DateTime? dateTimeValue = fileProperty.DateTimeValue;
			if (!dateTimeValue.HasValue)
			{
				return null;
			}
			return dateTimeValue.GetValueOrDefault().ToString();
		}
		case PropertyTypeEnum.Enum:
		{
			CAD_DropdownEntry selectedEntry = fileProperty.DropdownValue?.SelectedEntry;
			if (selectedEntry == null)
			{
				return null;
			}
			return selectedEntry.ToString();
		}
		}
	}

	public override bool IsApplicable(UploadContext context, List<PluginWeb_File> files)
	{
		return true;
	}

	/// <summary>
	/// Enum is not in this list, so Enum properties report IsVisible false even though AssignValue
	/// can set them.
	/// </summary>
	private bool isPropertyPermittedPropertyType(CAD_BoxProperty _p)
	{
		switch (_p.PropertyType)
		{
		case PropertyTypeEnum.Text:
		case PropertyTypeEnum.Integer:
		case PropertyTypeEnum.Float:
		case PropertyTypeEnum.Boolean:
		case PropertyTypeEnum.Date:
		case PropertyTypeEnum.Long:
			return true;
		default:
			return false;
		}
	}
}
