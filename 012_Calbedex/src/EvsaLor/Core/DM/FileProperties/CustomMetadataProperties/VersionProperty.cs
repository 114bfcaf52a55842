/*
 * Shows each file's version as a read-only required integer property, enabled only while document
 * management is on. ApplyFileValues copies the version text from the file's stored data into the
 * property and logs any failure per file so the rest still get values. CanEditFile refuses every
 * file, so TrySetValue always returns false with an error naming the file. GetFileValue returns
 * the stored text, logging the file's GUID when the property is missing.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.DM;
using Calbedex.Plugins.Core.DM.FileProperties;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using EvsaLor.Dependencies.Core.Autodesk.ManageServices;
using EvsaLor.Shared.Core.RPC;
namespace EvsaLor.Core.DM.FileProperties.CustomMetadataProperties;

internal sealed class VersionProperty : PluginPropertyBase
{
	public override string GetPropertyName()
	{
			return ResourceText.Get(StringTable.Get(-1556203008));
	}

	public override EntityId GetPropertyDefinitionId()
	{
			return (EntityId)(-990L);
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
			return 75;
	}

	public override int GetGroupCount()
	{
			return 2;
	}

	public override bool IsRequired()
	{
			return true;
	}

	public override PropertyTypeEnum GetPropertyType()
	{
			return PropertyTypeEnum.Integer;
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
			return FeatureFlags.IsDocumentManagementEnabled();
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
				if (propertyForFile == null)
				{
					continue;
				}
				try
				{
					// If BoxData is null the resulting NullReferenceException is caught and
					// logged, and that file's property keeps its earlier text.
					propertyForFile.TextValue = file.BoxData.Version;
				}
				catch (global::System.Exception ex)
				{
					Logger.Error(StringTable.Get(-1556178950) + file.FileName, ex);
				}
			}
	}

	protected override bool TrySetValue(UploadContext context, PluginWeb_File file, PluginWeb_Property property, object value, ref string error)
	{
			// CanEditFile returns false for every file, so this branch is always taken.
			if (!this.CanEditFile(context, file, out var _))
			{
				error = StringTable.Get(-1556197039) + file.NativeCadName + StringTable.Get(-1556179449);
				return false;
			}
			return true;
	}

	public override string GetFileValue(PluginWeb_File file)
	{
			PluginWeb_Property propertyForFile = base.GetPropertyForFile(file);
			if (propertyForFile == null)
			{
				// A missing property is logged with the file's GUID and yields null, while a
				// property whose text was never set also yields null but without a log entry.
				Logger.Error(StringTable.Get(-1556179021) + file.NativeFileGuid + StringTable.Get(-1556179369), null);
				return null;
			}
			return propertyForFile.TextValue;
	}

	/// <summary>
	/// No server check is made for this property; file names are always reported valid.
	/// </summary>
	public override bool ValidateFileNames(UploadContext context, List<PluginWeb_File> files)
	{
			return true;
	}
}
