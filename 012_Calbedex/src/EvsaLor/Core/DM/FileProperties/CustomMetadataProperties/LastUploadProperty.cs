/*
 * Shows each file's last-upload date as a read-only required date property, enabled in every
 * upload context. ApplyFileValues parses the file's LastUpload text into both the date and text
 * values, skipping files that lack the property and model files picked out by ShouldSkipFile.
 * Parse errors are logged per file, so one bad file does not stop the loop. Because CanEditFile
 * refuses every file, TrySetValue only reports an error, and GetFileValue formats the stored date
 * rather than the text value.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.DM;
using Calbedex.Plugins.Core.DM.FileProperties;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using EvsaLor.Dependencies.Core.Autodesk.ManageServices;
using EvsaLor.Shared.Core.RPC;
namespace EvsaLor.Core.DM.FileProperties.CustomMetadataProperties;

internal sealed class LastUploadProperty : PluginPropertyBase
{
	public override string GetPropertyName()
	{
			return ResourceText.Get(StringTable.Get(-1556180586));
	}

	public override EntityId GetPropertyDefinitionId()
	{
			return (EntityId)(-989L);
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
			return 175;
	}

	public override int GetGroupCount()
	{
			return 4;
	}

	public override bool IsRequired()
	{
			return true;
	}

	public override PropertyTypeEnum GetPropertyType()
	{
			return PropertyTypeEnum.Date;
	}

	public override PluginWeb_Property CreateProperty()
	{
			return new PluginWeb_Property
			{
				PropertyName = this.GetPropertyName(),
				RequiredForAssetTypes = AssetTypeConverter.ToRequiredAssetTypes(this.GetRequiredAssetTypes()),
				PropertyDefinitionMasterID = this.GetPropertyDefinitionId(),
				PropertyType = this.GetPropertyType(),
				TextValue = null,
				DropdownValue = null
			};
	}

	public override bool IsEnabled(UploadContext context)
	{
			return true;
	}

	public override bool CanEditFile(UploadContext context, PluginWeb_File file, out string error)
	{
			error = string.Empty;
			return false;
	}

	public override bool IsFolderAllowed(List<PluginWeb_Folder> folders, PluginWeb_File file)
	{
			return false;
	}

	public override void ApplyFileValues(UploadContext context, List<PluginWeb_File> files)
	{
			foreach (PluginWeb_File file in files)
			{
				PluginWeb_Property propertyForFile = base.GetPropertyForFile(file);
				if (propertyForFile == null || this.ShouldSkipFile(file))
				{
					continue;
				}
				try
				{
					// Text that TryParse cannot read leaves the property unchanged and logs
					// nothing; only an exception reaches the catch below.
					if (DateTime.TryParse(file.LastUpload, out var result))
					{
						propertyForFile.DateTimeValue = result;
						// DateTime.ToString uses the current culture, so the text form can differ
						// between machines for the same date.
						propertyForFile.TextValue = result.ToString();
					}
				}
				catch (global::System.Exception ex)
				{
					Logger.Error(StringTable.Get(-1556180599) + file.FileName, ex);
				}
			}
	}

	protected override bool TrySetValue(UploadContext context, PluginWeb_File file, PluginWeb_Property property, object value, ref string error)
	{
			// CanEditFile returns false for every file, so this branch is always taken and the
			// method always fails with a message naming the file.
			if (!this.CanEditFile(context, file, out var _))
			{
				error = StringTable.Get(-1556197039) + file.NativeCadName + StringTable.Get(-1556180523);
				return false;
			}
			return true;
	}

	public override string GetFileValue(PluginWeb_File file)
	{
			PluginWeb_Property propertyForFile = base.GetPropertyForFile(file);
			if (propertyForFile == null)
			{
				return null;
			}
			DateTime? dateTimeValue = propertyForFile.DateTimeValue;
			// No date was stored, for example because parsing failed or the file was skipped, so
			// null is returned rather than an empty string.
			if (!dateTimeValue.HasValue)
			{
				return null;
			}
			DateTime valueOrDefault = dateTimeValue.GetValueOrDefault();
			return valueOrDefault.ToString();
	}

	public override bool ValidateFileNames(UploadContext context, List<PluginWeb_File> files)
	{
			return true;
	}

	/// <summary>
	/// Skips only model files, and only when legacy upload is off, model versioning is on,
	/// LastUpload is non-empty and the stored version equals a fixed text; null and non-model files
	/// are never skipped.
	/// </summary>
	private bool ShouldSkipFile(PluginWeb_File file)
	{
			if (file == null || !file.IsModel())
			{
				return false;
			}
			if (!FeatureFlags.IsLegacyUploadEnabled() && FeatureFlags.IsModelVersioningEnabled() && !string.IsNullOrEmpty(file.LastUpload) && file.BoxData?.Version == StringTable.Get(-1556196274))
			{
				return true;
			}
			return false;
	}
}
