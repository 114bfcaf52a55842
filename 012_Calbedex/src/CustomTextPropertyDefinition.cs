/*
 * Defines a visible text property for drawings, models and views under a name given at
 * construction, with its definition id derived from that name. AssignPropertyValues pulls the
 * per-file values for that name from the upload context once, updating existing properties or
 * adding new ones, and then marks the values loaded. GetFileValue may only be called after that,
 * and CanApply always returns false.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class CustomTextPropertyDefinition : PluginPropertyBase
{
    private readonly string name;
    private readonly EntityId definitionMasterId;
    private readonly PropertyTypeEnum propertyType;
    private readonly List<AssetType> requiredForAssetTypes;
    private readonly int maxLength;
    private readonly int maxValue;
    private readonly bool isVisible;
    private readonly bool refreshAfterApply;

    public CustomTextPropertyDefinition(string definitionName)
    {
        name = definitionName;
        // The id is computed from the name rather than fixed, so each instance is tied to its
        // name. The hash result goes through long before the EntityId cast.
        definitionMasterId = (EntityId) (long) PropertyNameHash.Compute(definitionName);
        propertyType = PropertyTypeEnum.Text;
        requiredForAssetTypes = new List<AssetType>
        {
            AssetType.Drawing,
            AssetType.Model,
            AssetType.View
        };

        isVisible = true;
        // int.MaxValue leaves the value limit open, while text length is capped at 150.
        maxValue = int.MaxValue;
        maxLength = 150;
        refreshAfterApply = true;
    }

    public override string GetPropertyName() => name;

    public override EntityId GetDefinitionMasterId() => definitionMasterId;

    public override PropertyTypeEnum GetPropertyType() => propertyType;

    public override List<AssetType> GetRequiredForAssetTypes() => requiredForAssetTypes;

    public override int GetMaxLength() => maxLength;

    public override int GetMaxValue() => maxValue;

    public override bool IsVisible() => isVisible;

    public override bool ShouldRefreshAfterApply() => refreshAfterApply;

    public override bool IsFeatureEnabled() => true;

    public override string GetDescription() => ResourceText.Get(StringTable.Get(-1556180202));

    public override PluginWeb_Property InitPropertyForFirstTimeCreation()
    {
        var property = new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            PropertyDefinitionMasterID = GetDefinitionMasterId(),
            PropertyType = GetPropertyType(),
            RequiredForAssetTypes = AssetTypeConverter.ToRpcAssetTypes(GetRequiredForAssetTypes())
        };

        // New properties are marked with a subtle font and carry no TextValue until
        // AssignPropertyValues sets one.
        property.IsFontSubtle = true;

        return property;
    }

    public override void AssignPropertyValues(UploadContext context, List<PluginWeb_File> files)
    {
        // The lookup runs only while values are not yet loaded, so once the flag is set, later
        // calls skip it.
        if (!AreValuesLoaded())
        {
            var values = context.GetCustomPropertyValues().GetValuesByFile(GetPropertyName());

            foreach (var file in files)
            {
                // Files missing from the map or holding only whitespace are skipped, so a blank
                // value never clears an existing property or creates a new one.
                values.TryGetValue(file.NativeFileGuid, out var value);

                if (string.IsNullOrWhiteSpace(value))
                    continue;

                var property = file.GetPropertyIfExists(GetDefinitionMasterId());

                if (property != null)
                {
                    property.TextValue = value;
                    continue;
                }

                // When the file has no such property, a fresh one is built and appended to the
                // file's Properties.
                var newProperty = InitPropertyForFirstTimeCreation();
                newProperty.TextValue = value;
                file.Properties.Add(newProperty);
            }
        }

        // refreshAfterApply is set to true in the constructor, so the first call marks values
        // loaded. Later calls then skip the lookup, and GetFileValue stops throwing.
        if (ShouldRefreshAfterApply())
        {
            SetValuesLoaded(true);
        }
    }

    public override string GetFileValue(PluginWeb_File file)
    {
        // Reading before AssignPropertyValues has set the loaded flag throws PluginStateException.
        if (!AreValuesLoaded())
            throw new PluginStateException(StringTable.Get(-1556180119));

        return file.GetPropertyIfExists(GetDefinitionMasterId())?.TextValue;
    }

    public override bool CanApply(UploadContext context) => false;

    public override bool TryGetFileValue(UploadContext context, PluginWeb_File file, out string error)
    {
        error = string.Empty;
        return false;
    }

    public override bool IsFolderApplicable(List<PluginWeb_Folder> folders, PluginWeb_File file) => false;

    public override bool ValidateProperty(PluginWeb_File file, PluginWeb_Property property, out string error)
    {
        error = string.Empty;
        return true;
    }
}
