/*
 * Supplies the sortable text column for file names and keeps each file's property text in step
 * with its FileName. UpdateFiles builds one mapping list per batch, keyed by NativeFileGuid. A
 * file with a mapped value has that value cleaned and written to both the property text and
 * FileName. Other files only have their current FileName mirrored into the text. TrySetValue and
 * ResetValue fall back to the box name or native CAD name through GetDefaultFileName. Only
 * FileName gets the suffix from AppendExtension; the property text keeps the cleaned name without
 * it.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FileNameProperty : BoxProperty
{
    public override string GetPropertyName()
    {
        return MessageCatalog.MessageTemplate018.Render();
    }

    public override Identifier2 GetMasterId()
    {
        return Identifier2.Calbedex_FileName;
    }

    public override List<ModelType> GetRequiredForAssetTypes()
    {
        return new List<ModelType>
        {
            ModelType.Model,
            ModelType.IFC,
            ModelType.Drawing,
            ModelType.View
        };
    }

    public override int GetColumnWidth()
    {
        return 425;
    }

    public override int GetSortPriority()
    {
        return 1;
    }

    public override bool CanSort()
    {
        return true;
    }

    public override PropertyDataType GetPropertyType()
    {
        return PropertyDataType.Text;
    }

    public override PluginWeb_Property CreatePropertyDefinition()
    {
        PluginWeb_Property result = new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = GetRequiredForAssetTypes(),
            PropertyDefinitionMasterID = GetMasterId(),
            PropertyType = GetPropertyType(),
            TextValue = null,
            DropdownValue = null,
            DoubleClickToEdit = true
        };
        return result;
    }

    public override bool IsAvailable(UploadPluginBase e)
    {
        return true;
    }

    public override bool CheckEditable(UploadPluginBase e, PluginWeb_File o, out string s)
    {
        s = string.Empty;
        // Model files are read-only for this column and every other file is editable; the reason
        // string is always left empty.
        return !o.IsModel();
    }

    public override bool IsRequired(List<PluginWeb_Folder> e, PluginWeb_File o)
    {
        return false;
    }

    public override void UpdateFiles(UploadPluginBase e, List<PluginWeb_File> o)
    {
        // The mapping is built once for the whole batch before the loop; each file then looks up
        // its own entry by NativeFileGuid.
        List<KeyValueStringString> fileNames = DropdownBuilder.BuildCustomMappingValues(e, GetMasterId(), o);
        foreach (PluginWeb_File file in o)
        {
            PluginWeb_Property pluginWeb_Property = GetFileProperty(file);
            // A file without this property is skipped entirely, so its FileName is left as it is.
            if (pluginWeb_Property == null)
            {
                continue;
            }

            try
            {
                // Find returns the first entry with a matching key, so when keys repeat, the first
                // mapped value wins.
                KeyValueStringString keyValueStringString = fileNames.Find((KeyValueStringString f) => f.Key == file.NativeFileGuid);
                // With no match the entry is null and the ?. checks send the file to the else
                // branch, as does a key or value that is empty.
                if (!string.IsNullOrEmpty(keyValueStringString?.Key) && !string.IsNullOrEmpty(keyValueStringString?.Value))
                {
                    string text = CleanFileName(keyValueStringString.Value);
                    pluginWeb_Property.TextValue = text;
                    // Only FileName receives the extension, so the grid text and the stored file
                    // name can differ by that suffix.
                    file.FileName = AppendExtension(text, file);
                }
                else
                {
                    // Without a mapping, FileName is not changed and only the displayed text is
                    // refreshed from it.
                    pluginWeb_Property.TextValue = CleanFileName(file.FileName);
                }
            }
            catch (Exception ex)
            {
                // An exception for one file is logged and the loop moves on; anything already
                // written to that file stays.
                FileLogger.Error(StringTable.kjf(1874078469) + file.FileName, ex);
            }
        }
    }

    private static string GetDefaultFileName(PluginWeb_File e)
    {
        // A box name that is null, empty or whitespace falls back to NativeCadName.
        string? boxName = e.BoxData?.BoxName;
        if (string.IsNullOrWhiteSpace(boxName))
        {
            return e.NativeCadName;
        }

        return boxName;
    }

    protected override bool TrySetValue(UploadPluginBase e, PluginWeb_File o, PluginWeb_Property p, object value, ref string text)
    {
        string text2 = Convert.ToString(value);
        PluginWeb_Property pluginWeb_Property = GetFileProperty(o);
        if (pluginWeb_Property == null)
        {
            // Returns false without touching the file, and the text message is left unset.
            return false;
        }

        string text3 = GetDefaultFileName(o);
        // Convert.ToString turns a null value into an empty string, so null and empty input both
        // restore the default name.
        text3 = ((!string.IsNullOrEmpty(text2)) ? CleanFileName(text2) : CleanFileName(text3));
        o.FileName = AppendExtension(text3, o);
        pluginWeb_Property.TextValue = text3;
        return true;
    }

    private static string AppendExtension(string filename, PluginWeb_File drawing)
    {
        if (drawing.IsModel())
        {
            // Path.GetExtension keeps the leading dot, for example ".rvt" from "plant.rvt"; a CAD
            // name without an extension yields "", and EndsWith("") is true, so nothing is
            // appended.
            string extension = Path.GetExtension(drawing.NativeCadName);
            filename = AppUtilities.StripKnownSuffix(filename);
            // EndsWith here is case-sensitive, so "PLANT.RVT" does not match ".rvt" and gets the
            // extension appended again.
            if (filename != null && !filename.EndsWith(extension))
            {
                filename += extension;
            }
            return filename;
        }

        // Non-model files get a fixed suffix from the string table, added only when it is missing;
        // a null name passes through as null.
        if (filename != null && !filename.EndsWith(StringTable.kjf(1874095767)))
        {
            filename += StringTable.kjf(1874095767);
        }
        return filename;
    }

    public override void ResetValue(PluginWeb_File e, PluginWeb_Property o)
    {
        if (o != null)
        {
            // Reset rewrites only the property text; unlike TrySetValue, it leaves FileName
            // unchanged.
            o.TextValue = CleanFileName(GetDefaultFileName(e));
        }
    }

    public override string GetDisplayValue(PluginWeb_File e)
    {
        PluginWeb_Property pluginWeb_Property = GetFileProperty(e);
        if (pluginWeb_Property != null)
        {
            return pluginWeb_Property.TextValue;
        }
        // A file missing the property is logged with its GUID, and null is shown.
        FileLogger.Error(StringTable.kjf(1874078415) + e.NativeFileGuid + StringTable.kjf(1874078462), null);
        return null;
    }

    public override bool ValidateFiles(UploadPluginBase e, List<PluginWeb_File> o)
    {
        return true;
    }

    private string CleanFileName(string s)
    {
        // The name is sanitized first and stripped second, so stripping sees the sanitized text.
        return AppUtilities.StripKnownSuffix(AppUtilities.SanitizeFileName(s));
    }
}
