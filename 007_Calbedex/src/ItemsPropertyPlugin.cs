/*
 * Provides a read-only text column for model files under definition ID -986 that is always
 * available. It also holds a list of ModelFile objects that PopulateValues builds from the upload
 * model's levels when the helper finds the list null or empty. The file list passed to
 * PopulateValues is not used, and no per-file values are written there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class ItemsPropertyPlugin : PluginPropertyHandler
{
    public override string GetHandlerName() { return MessageFactory.ItemsPropertyName.GetText(); }
    public override EntityId GetDefinitionId() => (EntityId)(-986L);
    public override List<ViewFileType> GetAssetTypes() => new List<ViewFileType> { ViewFileType.Model };

    public override int GetColumnWidth() => 200;
    public override int GetSortPriority() => 3;

    public override bool CanSort() => true;

    public override FieldType GetDataKind() => FieldType.Text;

    /// <summary>
    /// Backing list for GetItems and SetItems; it stays null until PopulateValues builds it or a
    /// caller sets it.
    /// </summary>
    List<ModelFile> items = null;

    public List<ModelFile> GetItems() { return items; }

    public void SetItems(List<ModelFile> a) { items = a; }

    public override string GetNonEditableReason() { return MessageFactory.ItemsPropertyDescription.GetText(); }

    public override PluginWeb_Property CreateProperty()
    {
        var x = new PluginWeb_Property();

        x.PropertyName = GetHandlerName();
        x.RequiredForAssetTypes = GetAssetTypes();
        x.PropertyDefinitionMasterID = GetDefinitionId();
        x.PropertyType = GetDataKind();

        x.TextValue = null;
        x.DropdownValue = null;
        x.AdditionalText = null;

        return x;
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

    public override bool IsAvailable(UploadControllerBase a)
    {
        return true;
    }

    public override void PopulateValues(UploadControllerBase a, List<PluginWeb_File> b)
    {
        // After the list is built, later calls leave it unchanged unless SetItems replaces it
        // first.
        if (EnumHelpers.IsNullOrEmpty(GetItems()))
        {
            var q = a.GetUploadModel().GetLevels();
            // Maps each level to one ModelFile wrapper, so the list has one entry per level.
            SetItems(q.Select(w => new ModelFile(w)).ToList());
        }
    }

    protected override bool TryStoreValue(UploadControllerBase a, PluginWeb_File b, PluginWeb_Property c, object d, ref string e)
    {
        // The value is stored as text; Convert.ToString turns null into an empty string.
        c.TextValue = Convert.ToString(d);
        return true;
    }

    public override string GetFileValue(PluginWeb_File b)
    {
        // A file without this property reads as an empty string, not null.
        var a = FindProperty(b);
        if (a != null)
            return a.TextValue;

        return string.Empty;
    }

    public override bool ValidateFiles(UploadControllerBase a, List<PluginWeb_File> b)
    {
        return true;
    }
}
