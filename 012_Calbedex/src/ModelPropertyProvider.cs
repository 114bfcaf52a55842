/*
 * Defines an editable text property for model assets and keeps a per-instance cache of bib entries
 * built from the context's drawing sheets. AssignBibs fills the cache only while abx reports it
 * null or empty, so later calls reuse the first list that was loaded. SetBibs can replace the
 * cache directly, and GetBibs returns it as it stands. TryApplyValue writes values without first
 * calling TryValidate, and ReadTextValue reads them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class ModelPropertyProvider : PropertyProviderBase
{
    #region Private vars

    /// <summary>
    /// This stays null until AssignBibs or SetBibs sets it, and it is shared by every call on this
    /// instance.
    /// </summary>
    private List<bib> _bibs;

    #endregion


    public override string PropertyName => Localizer.kdt(StringTable.gfn(-1738744637));

    public override EntityId PropertyDefinitionMasterId => (EntityId)(-986L);

    public override List<AssetType> RequiredAssetTypes => new List<AssetType> { AssetType.Model };

    public override int DisplayOrder => 200;

    public override int Width => 3;

    public override bool IsEditable => true;

    public override PropertyKind PropertyType => PropertyKind.Text;

    public List<bib> GetBibs()
    {
        // This returns the cached list itself, which may be null before anything has loaded it.
        return _bibs;
    }

    public void SetBibs(List<bib> value)
    {
        _bibs = value;
    }

    public override string DisplayText => Localizer.kdt(StringTable.gfn(-1738744595));


    public override PluginWeb_Property CreateProperty()
    {
        var web_Property = new PluginWeb_Property();
        web_Property.PropertyName = PropertyName;
        web_Property.RequiredForAssetTypes = RequiredAssetTypes;
        web_Property.PropertyDefinitionMasterID = PropertyDefinitionMasterId;
        web_Property.PropertyType = PropertyType;
        web_Property.TextValue = null;
        web_Property.DropdownValue = null;
        // AdditionalText is cleared here along with the text and dropdown values.
        web_Property.AdditionalText = null;
        return web_Property;
    }


    public override bool TryValidate(UploadContext projectUpload, PluginWeb_File pluginWebFile, out string errorString)
    {
        errorString = string.Empty;
        return false;
    }

    public override bool ShouldSkipFolder(List<PluginWeb_Folder> allFolders, PluginWeb_File pluginWebFile)
    {
        return false;
    }

    public override bool HasFiles(UploadContext uploadSettings)
    {
        // This reports files for any context, whatever the context holds.
        return true;
    }

    public override void AssignBibs(UploadContext uploadSettings, List<PluginWeb_File> pluginWebDrawings)
    {
        // Sheet entries are loaded only when the cached list passes the abx.IsNullOrEmpty check. Once a list
        // is set, later calls reuse it instead of reloading.
        if (abx.IsNullOrEmpty<bib>(GetBibs()))
        {
            // The drawing sheets are read only on this path, when the cache is null or empty.
            var sheets = uploadSettings.GetDrawingSheets().nfh();
            // Each sheet becomes one bib through its constructor, in the same order the sheets
            // come from nfh.
            SetBibs(sheets.Select(r => new bib(r)).ToList());
        }
    }

    protected override bool TryApplyValue(UploadContext uploadSettings, PluginWeb_File webFile, PluginWeb_Property property, object value, ref string validationError)
    {
        // Any value is accepted, and null is stored as an empty string.
        property.TextValue = Convert.ToString(value);
        return true;
    }

    public override string ReadTextValue(PluginWeb_File webFile)
    {
        var pluginWeb_Property = GetProperty(webFile);
        // A missing property gives an empty string, but an unset TextValue still comes back as
        // null.
        return pluginWeb_Property != null ? pluginWeb_Property.TextValue : string.Empty;
    }

    public override bool SupportsFolder(UploadContext uploadSettings, List<PluginWeb_File> objProjectUploadWebFiles)
    {
        // Folders are accepted whatever files are passed in.
        return true;
    }
}
