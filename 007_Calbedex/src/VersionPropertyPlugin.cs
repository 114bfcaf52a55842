/*
 * Provides a read-only text column for model, IFC, drawing and view files under definition ID
 * -990, shown only when the version feature flag is on. PopulateValues copies each file's
 * BoxData.Version into its property and logs, then skips, any file where reading it throws, so one
 * bad file does not stop the rest. Because CheckEditable always returns false, TryStoreValue
 * always builds an error naming the file and returns false, and the supplied value is never
 * stored.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;

internal sealed class VersionPropertyPlugin : PluginPropertyHandler
{
    public override string GetHandlerName() { return MessageFactory.VersionPropertyName.GetText(); }
    public override EntityId GetDefinitionId() => (EntityId)(-990L);
    public override List<ViewFileType> GetAssetTypes() => new List<ViewFileType> { ViewFileType.Model, ViewFileType.IFC, ViewFileType.Drawing, ViewFileType.View };

    public override int GetColumnWidth() => 75;
    public override int GetSortPriority() => 2;

    public override bool CanSort() => true;

    public override FieldType GetDataKind() => FieldType.Text;

    public override PluginWeb_Property CreateProperty()
    {
        var x = new PluginWeb_Property();

        x.PropertyName = GetHandlerName();
        x.RequiredForAssetTypes = GetAssetTypes();
        x.PropertyDefinitionMasterID = GetDefinitionId();
        x.PropertyType = GetDataKind();

        x.TextValue = null;
        x.DropdownValue = null;

        return x;
    }

    public override bool IsAvailable(UploadControllerBase a)
    {
        return FeatureFlags.IsVersionPropertyEnabled();
    }

    public override bool CheckEditable(UploadControllerBase a, PluginWeb_File b, out string e)
    {
        e = string.Empty;
        return false;
    }

    public override bool AppliesToFolders(List<PluginWeb_Folder> a, PluginWeb_File b)
    {
        return false;
    }

    public override void PopulateValues(UploadControllerBase a, List<PluginWeb_File> b)
    {
        foreach (var x in b)
        {
            var y = FindProperty(x);
            if (y == null) continue;

            // An exception, for example a NullReferenceException when BoxData is null, is logged
            // with the file name, and that property keeps its previous text.
            try
            {
                y.TextValue = x.BoxData.Version;
            }
            catch (Exception e)
            {
                Logger.LogError($"{ResourceStringLoader.LookupString(1372576967)}{x.FileName}", e);
            }
        }
    }

    protected override bool TryStoreValue(UploadControllerBase a, PluginWeb_File b, PluginWeb_Property c, object d, ref string e)
    {
        // CheckEditable always returns false here, so this branch always runs and s is never used.
        if (!CheckEditable(a, b, out var s))
        {
            e = $"{ResourceStringLoader.LookupString(1372559679)}{b.NativeCadName}{ResourceStringLoader.LookupString(1372576922)}";
            return false;
        }

        return true;
    }

    public override string GetFileValue(PluginWeb_File b)
    {
        var a = FindProperty(b);
        if (a != null)
            return a.TextValue;

        // A missing property is logged with the file GUID and null is returned, so callers must
        // handle null.
        Logger.LogError($"{ResourceStringLoader.LookupString(1372577038)}{b.NativeFileGuid}{ResourceStringLoader.LookupString(1372576874)}", null);
        return null;
    }

    public override bool ValidateFiles(UploadControllerBase a, List<PluginWeb_File> b)
    {
        return true;
    }
}
