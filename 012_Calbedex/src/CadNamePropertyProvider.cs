/*
 * Supplies a text property holding a cleaned CAD name for model, IFC, drawing and view files, and
 * keeps each file's upload name in step with it. ApplyFileProperties takes a stored name per file
 * from PropertyBuilder's master list, keyed by NativeFileGuid, and uses it for both the property
 * and the file name. When no stored name is found, it derives the value from the current file
 * name. SetFileValue handles an entered value and falls back to the native CAD name when it is
 * blank. Each method acts only on files that already carry this property, found through
 * FindProperty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class CadNamePropertyProvider : PropertyProviderBase
{
	public override string GetPropertyName()
	{
		return Localizer.Translate(StringTable.Get(-1738767467));
	}

	public override EntityId GetPropertyDefinitionMasterId()
	{
		return (EntityId)(-991L);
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
		return 425;
	}

	public override int GetLevel()
	{
		return 1;
	}

	public override bool IsActive()
	{
		return true;
	}

	public override PropertyKind GetPropertyType()
	{
		return PropertyKind.Text;
	}

	/// <summary>
	/// Formats the text of a freshly created default value into a localized template.
	/// </summary>
	public override string FormatDefaultName()
	{
		DefaultValue defaultValue = DefaultValueFactory.Create();
		return Localizer.Translate(StringTable.Get(-1738744969), new object[1] { defaultValue.ToString() });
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
		return true;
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
		// The master list is fetched once for the whole batch, and each file then looks up its
		// entry by NativeFileGuid.
		List<KeyValueStringString> fileMasterList = PropertyBuilder.GetFileMasterList(context, GetPropertyDefinitionMasterId(), files);
		foreach (PluginWeb_File file in files)
		{
			string text = null;
			PluginWeb_Property pluginWeb_Property = FindProperty(file);
			if (pluginWeb_Property == null)
			{
				continue;
			}
			try
			{
				KeyValueStringString keyValueStringString = fileMasterList.Find((KeyValueStringString entry) => entry.Key == file.NativeFileGuid);
				// Both the key and the value must be non-empty, so a matched entry with an empty
				// value falls through to the else branch.
				if (!string.IsNullOrEmpty(keyValueStringString?.Key) && !string.IsNullOrEmpty(keyValueStringString?.Value))
				{
					string text2 = NormalizeName(keyValueStringString.Value);
					text = text2;
					pluginWeb_Property.TextValue = text2;
					file.FileName = BuildFileName(text2, file);
				}
				else
				{
					// Here only the property value changes and file.FileName keeps its current
					// text.
					text = NormalizeName(file.FileName);
					pluginWeb_Property.TextValue = text;
				}
			}
			catch (Exception ex)
			{
				Logger.Error(StringTable.Get(-1738745047) + file.FileName, ex);
			}
			// After a stored name, text holds the normalized stored name, so the comparison uses
			// it. After an exception, it uses whatever file name was current.
			pluginWeb_Property.AdditionalText = GetAdditionalText(text ?? file.FileName, file.NativeCadName);
		}
	}

	/// <summary>
	/// Compares the sanitized forms so that differences removed by sanitizing don't count. For
	/// example, name "Beam" with native "Column.dwg" yields "Column", while native "Beam.dwg"
	/// yields an empty string.
	/// </summary>
	private static string GetAdditionalText(string name, string nativeCadName)
	{
		string text = PathHelper.RemoveExtension(nativeCadName);
		if (PathHelper.SanitizeFileName(name) != PathHelper.SanitizeFileName(text))
		{
			return PathHelper.SanitizeFileName(text);
		}
		return string.Empty;
	}

	protected override bool SetFileValue(UploadContext context, PluginWeb_File file, PluginWeb_Property property, object value, ref string errorMessage)
	{
		string text = Convert.ToString(value);
		PluginWeb_Property pluginWeb_Property = FindProperty(file);
		if (pluginWeb_Property == null)
		{
			return false;
		}
		bool hasValue = !string.IsNullOrEmpty(text);
		// An empty value resets the name to the native CAD name and clears the additional text.
		string name = hasValue ? NormalizeName(text) : NormalizeName(file.NativeCadName);
		string text2 = hasValue ? GetAdditionalText(name, file.NativeCadName) : string.Empty;
		file.FileName = BuildFileName(name, file);
		pluginWeb_Property.TextValue = name;
		pluginWeb_Property.AdditionalText = text2;
		return true;
	}

	/// <summary>
	/// A model keeps the native file's extension, so "Beam" with native "Frame.rvt" becomes
	/// "Beam.rvt" if sanitizing leaves "Beam" unchanged. Other files get a fixed suffix from the
	/// string table unless the name already ends with it.
	/// </summary>
	private static string BuildFileName(string name, PluginWeb_File file)
	{
		if (file.IsModel())
		{
			string extension = Path.GetExtension(file.NativeCadName);
			name = PathHelper.SanitizeFileName(name);
			if (name != null && !name.EndsWith(extension))
			{
				name += extension;
			}
			return name;
		}
		if (name != null && !name.EndsWith(StringTable.Get(-1738761115)))
		{
			name += StringTable.Get(-1738761115);
		}
		return name;
	}

	public override void ApplyDefaultValue(PluginWeb_File file, PluginWeb_Property property)
	{
		if (property != null)
		{
			property.TextValue = NormalizeName(file.NativeCadName);
			property.AdditionalText = string.Empty;
		}
	}

	public override string GetFileValue(PluginWeb_File file)
	{
		PluginWeb_Property pluginWeb_Property = FindProperty(file);
		if (pluginWeb_Property != null)
		{
			return pluginWeb_Property.TextValue;
		}
		Logger.Error(StringTable.Get(-1738745133) + file.NativeFileGuid + StringTable.Get(-1738745120), null);
		return null;
	}

	public override bool IsFileIncluded(UploadContext context, List<PluginWeb_File> files)
	{
		return true;
	}

	/// <summary>
	/// The extension is stripped before sanitizing, so "A.dwg" normalizes to the sanitized form of
	/// "A".
	/// </summary>
	private string NormalizeName(string name)
	{
		return PathHelper.SanitizeFileName(PathHelper.RemoveExtension(name));
	}
}
