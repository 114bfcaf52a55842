/*
 * Maps an uploaded IFC model and its related data onto a PluginWeb_File in steps. CreateFile sets
 * the name, native name, asset type and short GUID; FillFromSource then adds properties, may
 * replace the name and sets box data from settings or collector; FillFromItem copies the matching
 * building model record; ApplyIfcConfiguration sets the configuration text.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class UploadFileMapper : FileMapper<CadModel2, LayoutRecord>
{
    /// <summary>
    ///     Creates a PluginWeb_File for the IFC model that is being uploaded.
    /// </summary>
    public override PluginWeb_File CreateFile(CadModel2 from)
    {
        var returnFile = new PluginWeb_File
        {
            Title = string.Empty
        };

        // The upload name comes from the native CAD name, sanitized and given the extension read
        // from resources.
        returnFile.FileName = GetCurrentFilename(from.urm);
        returnFile.NativeCadName = from.urm;
        returnFile.FileAssetType = ViewFileType.IFC;
        returnFile.NativeFileGuid = ShortGuidCodec.FormatShortGuid(from.GetIdentifier());
        return returnFile;
    }

    /// <summary>
    /// Adds the properties, the title and the box data to the existing file.
    /// </summary>
    public override void FillFromSource(
                   PluginWeb_File file,
                   IProjectSettings settings,
                   IItemCollector collector,
                   EntityId? entityId = null)
    {
        var items = collector?.GetItems();
        // A null collector or null items leave an empty property list rather than null.
        file.Properties = (items == null
            ? null
            : PropertyListExtensions2.ToFilteredPropertyList(items, settings?.CopyItems()))
            ?? new List<PluginWeb_Property>();

        // A non-blank description from settings overrides the name; a null settings or blank text
        // keeps the name from CreateFile.
        file.FileName = !string.IsNullOrWhiteSpace(settings?.GetDescriptionText())
            ? settings?.GetDescriptionText()
            : file.FileName;

        // A CadBoxFilter takes precedence, and the early return skips the second box check.
        if (settings is CadBoxFilter cadBoxFilter)
        {
            file.BoxData = PluginWeb_BoxData.From(cadBoxFilter);
            return;
        }

        // When only the collector is a FilterState, the cast yields null, so From receives null
        // settings.
        if (settings is BoxPropertyValue || collector is FilterState)
        {
            file.BoxData = PluginWeb_BoxData.From(settings as BoxPropertyValue, collector);
        }
    }

    /// <summary>
    ///     Adds the building model data of the record to the file.
    /// </summary>
    public override void FillFromItem(PluginWeb_File file, LayoutRecord from)
    {
        file.BuildingModelExternalId = from.GetName();
        // The record's size value is cast straight to EntityId.
        file.BuildingModelId = (EntityId)from.GetSize();
        // Converted to local time before formatting with the resource format string.
        var localTime = from.GetModifiedAt().ToLocalTime();
        file.LastUpload = localTime.ToString(ResourceStringLoader.LookupString(1372557143));
        file.ExistingBimTitle = from.GetPath();
    }

    internal void ApplyIfcConfiguration(PluginWeb_File to, AssetRuleModel from)
    {
        // An empty or null source is stored as null.
        to.IFCConfiguration = string.IsNullOrEmpty(from.GetSource()) ? null : from.GetSource();
    }

    private string GetCurrentFilename(string nativeCadName)
    {
        nativeCadName = AppUtilities.SanitizeFileName(nativeCadName);
        return PathUtilities.ReplaceExtension(nativeCadName, ResourceStringLoader.LookupString(1372557128));
    }
}
