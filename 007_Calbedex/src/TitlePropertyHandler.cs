/*
 * Manages the title property of drawings, views, models and IFC files. ApplyProperties sets each
 * title from a value mapped by native GUID or falls back to the file's current title, and it
 * strips a known extension either way. User edits go through TrySetTextValue, where an empty value
 * resets the title to the native CAD name via OnPropertyApplied. GetFileValue reads the stored
 * text back.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class TitlePropertyHandler : PluginPropertyHandler
{
    public override PluginWeb_Property CreateProperty() => new PluginWeb_Property()
    {
        PropertyName = GetHandlerName(),
        RequiredForAssetTypes = GetAssetTypes(),
        PropertyDefinitionMasterID = GetDefinitionId(),
        PropertyType = GetDataKind(),
        TextValue = null,
        DropdownValue = null
    };

    public override string GetHandlerName() => MessageFactory.TitlePropertyName.GetText();

    public override EntityId GetDefinitionId() => (EntityId)(-987L);

    public override bool IsAvailable(UploadControllerBase host) => true;

    /// <summary>
    /// The column is 425 wide when the feature flag is on, or 225 otherwise.
    /// </summary>
    public override int GetColumnWidth() => FeatureFlags.IsEnabled() ? 425 : 225;

    public override int GetSortPriority() => 1;

    public override bool CanSort() => true;

    public override FieldType GetDataKind() => FieldType.Text;
    public override string GetNonEditableReason() => MessageFactory.TitlePropertyDescription.GetText();
    public override List<ViewFileType> GetAssetTypes() => new List<ViewFileType>() { ViewFileType.Drawing, ViewFileType.View, ViewFileType.Model, ViewFileType.IFC };

    public override bool CheckEditable(UploadControllerBase host, PluginWeb_File extractedXapiCad, out string vagErrorListItem)
    {
        vagErrorListItem = string.Empty;
        return false;
    }

    public override bool IsHiddenForFolders(List<PluginWeb_Folder> folders, PluginWeb_File extractedXapiCad) => false;

    public override void ApplyProperties(UploadControllerBase host, List<PluginWeb_File> talliedXapiFiles)
    {
        // Builds the key-value list once for all files; Find below takes the first entry whose key
        // equals the file's GUID, or null.
        var xapiProperties = PropertyMappingHelper.BuildFileKeyValues(host, GetDefinitionId(), talliedXapiFiles);
        foreach (var extractedXapiCad in talliedXapiFiles)
        {
            PluginWeb_Property matchedXapiProperty = FindProperty(extractedXapiCad);
            if (matchedXapiProperty == null) continue;
            try
            {
                var match = xapiProperties.Find(k => k.Key == extractedXapiCad.NativeFileGuid);
                // A mapped value is used only for drawings with a non-empty key and value, and it
                // updates both the property and the file's Title. The fallback updates only the
                // property.
                if (match != null && !string.IsNullOrEmpty(match.Key) && !string.IsNullOrEmpty(match.Value) && extractedXapiCad.IsDrawing())
                {
                    string trimmed = AppUtilities.StripKnownExtension(match.Value);


                    matchedXapiProperty.TextValue = trimmed;
                    extractedXapiCad.Title = trimmed;
                }
                else // Auto Detect
                {
                    string trimmed = AppUtilities.StripKnownExtension(extractedXapiCad.Title);
                    matchedXapiProperty.TextValue = trimmed;
                }
            }
            catch (Exception x)
            {

                // A failure on one file is logged at debug level, and the loop moves on to the
                // next.
                Logger.LogDebug(ResourceStringLoader.LookupString(1372576789), x);
            }
        }
    }
    override protected bool TrySetTextValue(UploadControllerBase host, PluginWeb_File extractedXapiCad, PluginWeb_Property matchedXapiProperty, object newValue, ref string vagErrorListItem)
    {

        // Models accept any value unchanged; false is returned only when the file lacks the
        // property.
        if (extractedXapiCad.IsModel()) return true;

        string str = Convert.ToString(newValue);
        PluginWeb_Property reset = FindProperty(extractedXapiCad);
        if (reset == null) return false;
        // An empty or null value resets the title and property to the native name without its
        // extension.
        if (string.IsNullOrEmpty(str))
        {
            OnPropertyApplied(extractedXapiCad, reset);

            return true;
        }
        else
        {
            extractedXapiCad.Title = str;
            reset.TextValue = str;
        }
        return true;
    }

    public override void OnPropertyApplied(PluginWeb_File xapiCad, PluginWeb_Property prop)
    {
        if (prop == null) return;
        string trim = AppUtilities.StripKnownExtension(xapiCad.NativeCadName);
        xapiCad.Title = trim;
        prop.TextValue = trim;

    }
    override public string GetFileValue(PluginWeb_File xapiCad)
    {
        var test = FindProperty(xapiCad);
        if (test != null) return test.TextValue;
        // A missing property is logged as an error with the file's GUID and yields null.
        Logger.LogError(string.Concat(ResourceStringLoader.LookupString(1372577038), xapiCad.NativeFileGuid, ResourceStringLoader.LookupString(1372577777)), null);
        return null;
    }
    public override bool ValidateFiles(UploadControllerBase host, List<PluginWeb_File> talliedXapiFiles) => true;


}
