/*
 * Provides a sortable text column that mirrors each file's Title and that CheckEditable always
 * reports as not editable. UpdateFiles builds one mapping list per batch, keyed by NativeFileGuid.
 * It applies a mapped value only to drawings, writing it to both Title and the property text.
 * Every other file just has its Title, suffix-stripped, shown as the text. TrySetValue ignores
 * model files, restores the native CAD name on empty input, and otherwise stores the value
 * unchanged.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;

internal sealed class TitleProperty : BoxProperty
{
    public override string GetPropertyName()
    {
        return MessageCatalog.MessageTemplate017.Render();
    }

    public override Identifier2 GetMasterId()
    {
        // The same fixed id is passed to BuildCustomMappingValues, so the mapping lookups in
        // UpdateFiles use it too.
        return -987L;
    }

    public override List<ModelType> GetRequiredForAssetTypes()
    {
        return new List<ModelType>
        {
            ModelType.Drawing,
            ModelType.View,
            ModelType.Model,
            ModelType.IFC
        };
    }

    public override int GetColumnWidth()
    {
        // The column width depends on the store flag, 425 when it is set and 225 when it
        // is not.
        if (!StoreProvider.IsFacilityProject())
        {
            return 225;
        }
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

    public override string GetNonEditableReason()
    {
        return MessageCatalog.MessageTemplate164.Render();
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
            DropdownValue = null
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
        // The reason is left empty here; the message for a non-editable title comes separately
        // from GetNonEditableReason.
        return false;
    }

    public override bool IsRequired(List<PluginWeb_Folder> e, PluginWeb_File o)
    {
        return false;
    }

    public override void UpdateFiles(UploadPluginBase e, List<PluginWeb_File> o)
    {
        // Built once before the loop; each file then finds its entry by NativeFileGuid, and the
        // first match wins.
        List<KeyValueStringString> fileNames = DropdownBuilder.BuildCustomMappingValues(e, GetMasterId(), o);
        foreach (PluginWeb_File file in o)
        {
            PluginWeb_Property pluginWeb_Property = GetFileProperty(file);
            if (pluginWeb_Property == null)
            {
                continue;
            }

            try
            {
                KeyValueStringString keyValueStringString = fileNames.Find((KeyValueStringString f) => f.Key == file.NativeFileGuid);
                // A mapped value is used only for drawings; other file types with a mapping fall
                // through to the else branch.
                if (keyValueStringString != null && !string.IsNullOrEmpty(keyValueStringString.Key) && !string.IsNullOrEmpty(keyValueStringString.Value) && file.IsDrawing())
                {
                    string text = AppUtilities.StripKnownSuffix(keyValueStringString.Value);
                    pluginWeb_Property.TextValue = text;
                    file.Title = text;
                }
                else
                {
                    // This branch never changes Title; it only refreshes the displayed text from
                    // it.
                    pluginWeb_Property.TextValue = AppUtilities.StripKnownSuffix(file.Title);
                }
            }
            catch (Exception ex)
            {
                // A failure for one file is logged at debug level and the loop goes on to the next
                // file.
                FileLogger.Debug(StringTable.kjf(1874078246), ex);
            }
        }
    }

    protected override bool TrySetValue(UploadPluginBase e, PluginWeb_File o, PluginWeb_Property p, object value, ref string text)
    {
        // Model files report success before any property lookup, so a value given for them is
        // silently dropped.
        if (o.IsModel())
        {
            return true;
        }

        string text2 = Convert.ToString(value);
        PluginWeb_Property pluginWeb_Property = GetFileProperty(o);
        if (pluginWeb_Property == null)
        {
            return false;
        }
        if (string.IsNullOrEmpty(text2))
        {
            // A null or empty value restores the title from NativeCadName through ResetValue.
            ResetValue(o, pluginWeb_Property);
            return true;
        }

        // A non-empty value is stored exactly as given, without the StripKnownSuffix applied in
        // UpdateFiles and ResetValue.
        o.Title = text2;
        pluginWeb_Property.TextValue = text2;
        return true;
    }

    public override void ResetValue(PluginWeb_File e, PluginWeb_Property o)
    {
        if (o != null)
        {
            // Unlike the file-name reset, this writes the stripped native CAD name into the file's
            // Title as well as the property text.
            string text = AppUtilities.StripKnownSuffix(e.NativeCadName);
            e.Title = text;
            o.TextValue = text;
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
        FileLogger.Error(StringTable.kjf(1874078415) + e.NativeFileGuid + StringTable.kjf(1874078154), null);
        return null;
    }

    public override bool ValidateFiles(UploadPluginBase e, List<PluginWeb_File> o)
    {
        return true;
    }
}
