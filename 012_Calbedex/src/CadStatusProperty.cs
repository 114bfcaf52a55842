using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Newtonsoft.Json.Linq;

/// <summary>
/// Upload property for the status of a model file.
/// </summary>
internal sealed class CadStatusProperty : PropertyProviderBase
{
    /// <summary>
    /// Shared by the static helpers so they can look up this property on any file without an
    /// instance.
    /// </summary>
    private static readonly EntityId DefinitionId = (EntityId)(-988L);

    private readonly string name;

    private readonly List<BoxPropertyDropdownEntry> entries;

    /// <summary>
    /// Creates the property with the dropdown values of the given context.
    /// </summary>
    public CadStatusProperty(ServiceContext Context)
    {
        name = Localizer.Translate("COŠSD ⪼ Document.level");
        // Entries are built once per instance, and key and id both take the dropdown key.
        entries = Context.GetStatusDropdownValues().Select(KeyValuePair => new BoxPropertyDropdownEntry()
        {
            Key = KeyValuePair.Key,
            DisplayValue = KeyValuePair.Value,
            Id = KeyValuePair.Key,
        }).ToList();
    }

    #region Defaults

    /// <summary>
    /// The name of the property.
    /// </summary>
    public override string GetPropertyName()
    {
        return name;
    }

    /// <summary>
    /// The property definition master id.
    /// </summary>
    public override EntityId GetDefinitionId()
    {
        return DefinitionId;
    }

    /// <summary>
    /// The asset types for which the property is required.
    /// </summary>
    public override List<AssetType> GetRequiredAssetTypes()
    {
        return new List<AssetType>
        {
            AssetType.Model,
            AssetType.IFC,
            AssetType.Drawing,
            AssetType.View,
        };
    }

    /// <summary>
    /// The default display order for the property.
    /// </summary>
    public override int GetSortOrder()
    {
        return 200;
    }

    /// <summary>
    /// The priority of the property.
    /// </summary>
    public override int GetPriority()
    {
        return 5;
    }

    /// <summary>
    /// Whether the property is enabled.
    /// </summary>
    public override bool IsEnabled()
    {
        return true;
    }

    #endregion

    #region PropertyType

    /// <summary>
    /// The upload property type for the property.
    /// </summary>
    public override PropertyKind GetPropertyType()
    {
        return PropertyKind.List;
    }

    #endregion

    #region Helper method

    /// <summary>
    /// Helper to get the property...
    /// </summary>
    public static string GetStatusKey(
        PluginWeb_File WebModelFile)
    {
        // Returns null when the file, the property, the dropdown or the selected entry is missing.
        return WebModelFile?.GetPropertyIfExists(DefinitionId)?.DropdownValue?.SelectedEntry?.Key;
    }

    /// <summary>
    /// Helper to get the text value of the property...
    /// </summary>
    public static string GetStatusDisplayValue(
        PluginWeb_File WebModelFile)
    {
        // Null-safe in the same way as GetStatusKey.
        return WebModelFile?.GetPropertyIfExists(DefinitionId)?.DropdownValue?.SelectedEntry?.DisplayValue;
    }

    #endregion

    #region ApplyValues()

    /// <summary>
    /// Default munge of a given list of model files. 
    /// Selects the dropdown entry matching the status of the model file.
    /// </summary>
    public override void ApplyValues(
        UploadContext Context,
        List<PluginWeb_File> ModelFiles)
    {
        foreach (var ModelFile in ModelFiles)
        {
            PluginWeb_Property Property = GetPropertyFromFile(ModelFile);
            if (Property is null)
            {
                continue;
            }
            //Check if the file has Box metadata with a selected status
            if (ModelFile.BoxData?.SelectedStatusId != null)
            {
                if (ModelFile.BoxData.SelectedStatusId.HasValue)
                {
                    // Keys are compared as strings, so the id's ToString form must match the
                    // dropdown key exactly.
                    var statusEntry = ModelFile.BoxData.StatusDropdown?.Entries.Find(entry => entry.Key == ModelFile.BoxData.SelectedStatusId.ToString());
                    // A status with no matching entry, or no status dropdown, leaves the current
                    // selection unchanged.
                    if (statusEntry != null)
                    {
                        // Assign the new values from the found entry
                        Property.DropdownValue.SelectedEntry = statusEntry;
                        // SelectedKey and TextValue are kept in step with the selected entry.
                        Property.DropdownValue.SelectedKey = statusEntry.Key;
                        Property.TextValue = statusEntry.DisplayValue;
                    }
                }
            }
        }          
    }
    #endregion


    #region CreateProperty()

    /// <summary>
    /// Provides the plugin web property.
    /// </summary>
    public override PluginWeb_Property CreateProperty()
    {
        // Each property gets a new dropdown but shares the same entry list across instances.
        var dropdown = new BoxPropertyDropdown
        {
            Entries = entries
        };
        return new PluginWeb_Property()
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = GetRequiredAssetTypes(),
            PropertyDefinitionMasterID = GetDefinitionId(),
            PropertyType = GetPropertyType(),
            DropdownValue = dropdown,
            TextValue = null,
        };
    }

    #endregion

    #region IsVisible()

    /// <summary>
    /// Whether the property should be visible in the upload parameters window.
    /// </summary>
    public override bool IsVisible(
        UploadContext Context)
    {
        // Shown only when the client is embedded.
        return FeatureFlags.IsClientEmbedded();
    }

    #endregion

    #region TryValidate()
    /// <summary>
    /// Validates the given model file.
    /// </summary>
    public override bool TryValidate(
        UploadContext Context,
        PluginWeb_File ModelFile,
        out string ErrorMessage)
    {
        ErrorMessage = string.Empty;
        return true;
    }
    #endregion

    #region IsExcluded()
    /// <summary>
    /// Whether the model file is excluded.
    /// </summary>
    public override bool IsExcluded(
        List<PluginWeb_Folder> Folders,
        PluginWeb_File ModelFile)
    {
        // Always true, so every file is reported as excluded.
        return true;
    }

    #endregion  

    #region GetDisplayValue()
    /// <summary>
    /// Returns the display value of the property.
    /// </summary>
    public override string GetDisplayValue(
        PluginWeb_File File)
    {
        return GetStatusDisplayValue(File);
    }

    #endregion

    #region TrySetValue()

    /// <summary>
    /// The protected overload used to set the value of the property by the model file.
    /// </summary>
    protected override bool TrySetValue(
        UploadContext Context,
        PluginWeb_File ModelFile,
        PluginWeb_Property Property,
        object ValueFromCAD,
        ref string ErrorMessage)
    {
        if (Property is null)
        {
            ErrorMessage = "Corrupt property";
            return false;
        }

        // Null becomes an empty string, and matching is ordinal and case-sensitive against the
        // entry keys.
        var Value = Convert.ToString(ValueFromCAD);
        // Assumes DropdownValue is set, as CreateProperty always does.
        var Entry = Property.DropdownValue.Entries.Find(Entry => Entry.Key == Value);
        if (Entry is null)
        {
            // Shows the raw CAD value, not its converted form.
            ErrorMessage = $"Invalid property value '{ValueFromCAD}'";
            return false;
        }

        // Entry, key and text are set together so readers of any of them agree.
        Property.DropdownValue.SelectedEntry = Entry;
        Property.DropdownValue.SelectedKey = Entry.Key;
        Property.TextValue = Entry.DisplayValue;
        return true;
    }

    #endregion

    #region CanApply()
    /// <summary>
    /// Whether it is allowed to apply the property on the given model files.
    /// </summary>
    public override bool CanApply(
        UploadContext Context,
        List<PluginWeb_File> ModelFiles)
    {
        return true;
    }
    #endregion
}
