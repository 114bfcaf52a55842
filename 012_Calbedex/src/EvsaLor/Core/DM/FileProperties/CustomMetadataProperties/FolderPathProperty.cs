/*
 * Supplies the folder-path column for uploaded files as a required property on model, IFC, drawing
 * and view assets, and is enabled only while document management is on. ApplyFileValues decides
 * per file whether the property is locked to the file's stored path or left open for a folder to
 * be picked. TrySetValue turns an edited value into a folder id, resolves it against the project's
 * folders and writes the id and path back to the file's data and the property together.
 * ValidateFileNames clears this property's per-file messages, sends names and folder ids to the
 * server, then records the errors and warnings it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.DM;
using Calbedex.Plugins.Core.DM.FileProperties;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using EvsaLor.Dependencies.Core.Autodesk.ManageServices;
using EvsaLor.Shared.Utils;
namespace EvsaLor.Core.DM.FileProperties.CustomMetadataProperties;

internal sealed class FolderPathProperty : PluginPropertyBase
{
	public FolderPathProperty()
	{
			// Key under which ValidateFileNames clears and sets this property's file errors and
			// warnings, keeping them apart from other properties' messages.
			this.propertyKey = StringTable.Get(-1556178763);
	}

	public override string GetPropertyName()
	{
			return ResourceText.Get(StringTable.Get(-1556178736));
	}

	public override EntityId GetPropertyDefinitionId()
	{
			return (EntityId)(-996L);
	}

	public override List<AssetType> GetRequiredAssetTypes()
	{
			return new List<AssetType>
			{
				AssetType.Model,
				AssetType.IFC,
				AssetType.Drawing,
				AssetType.View
			};
	}

	public override int GetColumnWidth()
	{
			return 350;
	}

	public override int GetGroupCount()
	{
			return 3;
	}

	public override bool IsRequired()
	{
			return true;
	}

	public override PropertyTypeEnum GetPropertyType()
	{
			return PropertyTypeEnum.Color;
	}

	public override string GetDisplayName()
	{
			return ResourceText.Get(StringTable.Get(-1556178747));
	}

	public override PluginWeb_Property CreateProperty()
	{
			return new PluginWeb_Property
			{
				PropertyName = this.GetPropertyName(),
				PropertyDefinitionMasterID = this.GetPropertyDefinitionId(),
				PropertyType = this.GetPropertyType(),
				TextValue = null,
				RequiredForAssetTypes = AssetTypeConverter.ToRequiredAssetTypes(this.GetRequiredAssetTypes()),
				DropdownValue = null
			};
	}

	public override void ApplyFileValues(UploadContext context, List<PluginWeb_File> files)
	{
			foreach (PluginWeb_File file in files)
			{
				PluginWeb_Property propertyForFile = base.GetPropertyForFile(file);
				if (propertyForFile == null)
				{
					continue;
				}
				// With document management on and a folder id equal to -1, the property stays
				// editable and no path is copied; any other id, including null (which does not
				// match -1), or the flag being off, locks the property to the file's current path.
				if (FeatureFlags.IsDocumentManagementEnabled())
				{
					long? num = (long?)file.BoxData.FolderId;
					if ((long?)-1 == num)
					{
						propertyForFile.IsEditable = true;
						continue;
					}
				}
				propertyForFile.IsEditable = false;
				propertyForFile.TextValue = file.BoxData.Path;
			}
	}

	/// <summary>
	/// With document management off this fails with a message whatever the property holds;
	/// otherwise editability follows the IsEditable flag set by ApplyFileValues, and a file without
	/// this property is not editable.
	/// </summary>
	public override bool CanEditFile(UploadContext context, PluginWeb_File file, out string error)
	{
			error = string.Empty;
			if (!FeatureFlags.IsDocumentManagementEnabled())
			{
				error += StringTable.Get(-1556178118);
				return false;
			}
			PluginWeb_Property property = base.GetPropertyForFile(file);
			return property != null && property.IsEditable;
	}

	public override bool IsFolderAllowed(List<PluginWeb_Folder> folders, PluginWeb_File file)
	{
			return true;
	}

	public override bool IsEnabled(UploadContext context)
	{
			return FeatureFlags.IsDocumentManagementEnabled();
	}

	protected override bool TrySetValue(UploadContext context, PluginWeb_File file, PluginWeb_Property property, object value, ref string error)
	{
			if (property != null)
			{
				if (!property.IsEditable)
				{
					error = StringTable.Get(-1556178058) + file.NativeCadName;
					return true;
				}
				// The value goes through Convert.ToString before parsing, so an integer 42 and the
				// string "42" parse alike; anything that does not parse is rejected with the raw
				// value in the message.
				if (!EntityId.TryParse(Convert.ToString(value), out var result))
				{
					error = StringTable.Get(-1556178038) + Convert.ToString(value);
					return false;
				}
				string text = FolderLookup.GetFolderPath(result, context.GetProjectInfo().GetFolders());
				// A null or empty path for the id fails with the id in the message, and the file's
				// data is left unchanged.
				if (string.IsNullOrEmpty(text))
				{
					error = string.Format(StringTable.Get(-1556177979), result);
					return false;
				}
				// Folder id, path and display text change together, so the file's data matches
				// what GetFileValue later returns.
				file.BoxData.FolderId = result;
				file.BoxData.Path = text;
				property.TextValue = text;
				return true;
			}
			// Reached only when the file has no instance of this property.
			error = StringTable.Get(-1556197039) + file.NativeCadName + StringTable.Get(-1556178422);
			return false;
	}

	public override string GetFileValue(PluginWeb_File file)
	{
			PluginWeb_Property property = base.GetPropertyForFile(file);
			return property != null ? property.TextValue : string.Empty;
	}

	public override bool ValidateFileNames(UploadContext context, List<PluginWeb_File> files)
	{
			var list = (from file in files
							select new ValidateFileNameData
							{
								FileName = file.FileName,
								FolderID = (long)(file.BoxData.FolderId ?? (EntityId)(-1L)),
								GUID = file.NativeFileGuid
							}).ToList();
			// Empties this property's earlier warning and error for every file before the server
			// call, so results from an earlier run do not persist.
			foreach (var v in list)
			{
				context.SetFileWarning(v.GUID, string.Empty, this.propertyKey);
				context.SetFileError(v.GUID, string.Empty, this.propertyKey);
			}
			ValidationResult validationResult = context.ValidateFileNamesOnServer(list);
			// With no server result the method returns false, and the messages cleared above stay
			// empty.
			if (validationResult == null)
			{
				return false;
			}
			// Name errors and server errors both end up as file errors and warnings as file
			// warnings; each list may be null or empty and is then skipped.
			if (validationResult.fileGUIDToError != null && validationResult.fileGUIDToError.Any<KeyValueStringString>())
			{
				foreach (KeyValueStringString keyValueStringString in validationResult.fileGUIDToError)
				{
					context.SetFileError(keyValueStringString.Key, keyValueStringString.Value, this.propertyKey);
				}
			}
			if (validationResult.fileGUIDServerError != null && validationResult.fileGUIDServerError.Any<KeyValueStringString>())
			{
				foreach (KeyValueStringString keyValueStringString2 in validationResult.fileGUIDServerError)
				{
					context.SetFileError(keyValueStringString2.Key, keyValueStringString2.Value, this.propertyKey);
				}
			}
			if (validationResult.fileGUIDToWarnings != null && validationResult.fileGUIDToWarnings.Any<KeyValueStringString>())
			{
				foreach (KeyValueStringString keyValueStringString3 in validationResult.fileGUIDToWarnings)
				{
					context.SetFileWarning(keyValueStringString3.Key, keyValueStringString3.Value, this.propertyKey);
				}
			}
			return true;
	}
}
