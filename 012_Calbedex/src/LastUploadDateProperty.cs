using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Upload property for the date of the last upload.
/// </summary>
internal sealed class LastUploadDateProperty : PropertyProviderBase
{
    #region Defaults

    /// <summary>
    /// The name of the property.
    /// </summary>
    public override string GetPropertyName()
    {
        return Localizer.Translate("COŠSD ⪼ Document.leadModel");
    }

    /// <summary>
    /// The property definition master id.
    /// </summary>
    public override EntityId GetDefinitionId()
    {
        // Negative fixed id shared with the status property, which uses -988; each property needs
        // its own id.
        return (EntityId)(-989L);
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
        return 175;
    }

    /// <summary>
    /// The priority of the property.
    /// </summary>
    public override int GetPriority()
    {
        return 4;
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
        return PropertyKind.Date;
    }

    #endregion

    #region CreateProperty()

    /// <summary>
    /// The upload property value for the property.
    /// </summary>
    public override PluginWeb_Property CreateProperty()
    {
        return new PluginWeb_Property()
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = GetRequiredAssetTypes(),
            PropertyDefinitionMasterID = GetDefinitionId(),
            PropertyType = GetPropertyType(),
            TextValue = null,
            DropdownValue = null,
        };
    }

    #endregion

    #region IsVisible()

    /// <summary>
    /// Whether the property should be visible in the upload parameters window.
    /// </summary>
    public override bool IsVisible(
        UploadContext Context)
        => true;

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
        // Always returns false, so TrySetValue always reports a failure for this property.
        ErrorMessage = string.Empty;
        return false;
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
        return false;
    }

    #endregion

    #region ApplyValues()
    /// <summary>
    /// Default munge of a given list of model files. 
    /// </summary>
    public override void ApplyValues(
        UploadContext Context,
        List<PluginWeb_File> ModelFiles)
    {
        foreach (var ModelFile in ModelFiles)
        {
            var ModelProperty = GetPropertyFromFile(ModelFile);
            // Files without this property are skipped, and so are lead models that already have an
            // upload date when the client is embedded and filtering is off.
            if (ModelProperty is null || IsConfigModel(ModelFile))
            {
                continue;
            }
            // A failure on one file is logged and the loop moves on to the next file.
            try
            {
                // Parse the timestamp of the last upload
                if (DateTime.TryParse(ModelFile.LastUpload, out var uploadDateTime))
                {                       
                        ModelProperty.DateTimeValue = uploadDateTime;
                        // The text value is written in the invariant culture, so it does not
                        // depend on the user's locale.
                        ModelProperty.TextValue = uploadDateTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception Exception)
            {
                Logger.Failed("Munging date of upload property for model " + ModelFile.FileName, Exception);
            }
        }
    }
    #endregion

    #region TrySetValue()

    /// <summary>
    /// The protected overload used to set the value of the property by the model file.
    /// </summary>
    protected override bool TrySetValue(
        UploadContext Context,
        PluginWeb_File ModelFile,
        PluginWeb_Property WebProperty,
        object ValueFromCAD,
        ref string ErrorMessage)
    {
        // Validation decides the result alone; the value from CAD is never stored.
        bool Munge = TryValidate(
            Context,
            ModelFile,
            out string _);

        if (!Munge)
        {
            ErrorMessage = $"Failed to munge {ModelFile.NativeCadName}";
            return false;
        }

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
        PluginWeb_Property DateTimeProperty = GetPropertyFromFile(File);
        // Returns null when the property or its date is missing; the date is formatted in the
        // current culture.
        return DateTimeProperty?.DateTimeValue?.ToString();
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
    #region Helper methods

    private bool IsConfigModel(PluginWeb_File ModelFile)
    {
        // Every condition must hold; a file only counts as a config model when its box data
        // version is exactly "Lead".
        if (ModelFile != null && ModelFile.IsModel() && !FeatureFlags.FilteringSelections() && FeatureFlags.IsClientEmbedded() && !string.IsNullOrEmpty(ModelFile.LastUpload) && ModelFile.BoxData?.Version == "Lead")
        {
            return true;
        }
        return false;
    }
    #endregion
}
