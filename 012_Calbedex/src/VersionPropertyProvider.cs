/*
 * Supplies a text property for the same four asset types and fills it from each file's
 * BoxData.Version. It takes part only when FeatureFlags.IsVersionPropertyEnabled returns true. Its
 * values come from file data, so it neither renames nor includes files.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class VersionPropertyProvider : PropertyProviderBase
{
	public override string GetPropertyName()
	{
		return Localizer.Translate(StringTable.Get(-1738794463));
	}

	public override EntityId GetPropertyDefinitionMasterId()
	{
		return (EntityId)(-990L);
	}

	public override List<AssetType> GetRequiredForAssetTypes()
	{
		return new List<AssetType>
		{
			AssetType.Model,
			AssetType.IFC,
			AssetType.Drawing,
			AssetType.View
		};
	}

	public override int GetPriority()
	{
		return 75;
	}

	public override int GetLevel()
	{
		return 2;
	}

	public override bool IsActive()
	{
		return true;
	}

	public override PropertyKind GetPropertyType()
	{
		return PropertyKind.Text;
	}

	public override PluginWeb_Property CreateProperty()
	{
		return new PluginWeb_Property
		{
			PropertyName = GetPropertyName(),
			RequiredForAssetTypes = GetRequiredForAssetTypes(),
			PropertyDefinitionMasterID = GetPropertyDefinitionMasterId(),
			PropertyType = GetPropertyType(),
			TextValue = null,
			DropdownValue = null
		};
	}

	public override bool IsSupported(UploadContext context)
	{
		return FeatureFlags.IsVersionPropertyEnabled();
	}

	public override bool TryGetFileName(UploadContext context, PluginWeb_File file, out string fileName)
	{
		fileName = string.Empty;
		return false;
	}

	public override bool ShouldIncludeFile(List<PluginWeb_Folder> folders, PluginWeb_File file)
	{
		return false;
	}

	public override void ApplyFileProperties(UploadContext context, List<PluginWeb_File> files)
	{
		// Files without this property are skipped. A failure reading the version, such as a null
		// BoxData, is logged with the file name, and the loop moves on to the next file.
		foreach (PluginWeb_File item in files)
		{
			PluginWeb_Property pluginWeb_Property = FindProperty(item);
			if (pluginWeb_Property != null)
			{
				try
				{
					pluginWeb_Property.TextValue = item.BoxData.Version;
				}
				catch (Exception ex)
				{
					Logger.Error(StringTable.Get(-1738745190) + item.FileName, ex);
				}
			}
		}
	}

	/// <summary>
	/// TryGetFileName in this sealed class returns false, so this method sets errorMessage around
	/// the native CAD name and returns false. The value argument is not stored.
	/// </summary>
	protected override bool SetFileValue(UploadContext context, PluginWeb_File file, PluginWeb_Property property, object value, ref string errorMessage)
	{
		if (!TryGetFileName(context, file, out var fileName))
		{
			errorMessage = StringTable.Get(-1738761059) + file.NativeCadName + StringTable.Get(-1738745273);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns null and logs the file GUID when the file lacks this property.
	/// </summary>
	public override string GetFileValue(PluginWeb_File file)
	{
		PluginWeb_Property pluginWeb_Property = FindProperty(file);
		if (pluginWeb_Property != null)
		{
			return pluginWeb_Property.TextValue;
		}
		Logger.Error(StringTable.Get(-1738745133) + file.NativeFileGuid + StringTable.Get(-1738745225), null);
		return null;
	}

	public override bool IsFileIncluded(UploadContext context, List<PluginWeb_File> files)
	{
		return true;
	}
}
