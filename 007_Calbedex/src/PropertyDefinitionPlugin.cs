/*
 * Supplies a read-only text property for drawing, model and view files, whose definition id comes
 * from looking up its name in PropertyIdIndex. ApplyValues copies per-file text from the pipeline
 * context into each file's property list and then marks the handler active, because IsHidden
 * returns shouldRefresh, which is true. GetFileValue throws until that activation has happened, so
 * ApplyValues must run first.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;

internal sealed class PropertyDefinitionPlugin : PluginPropertyHandler
{
    public PropertyDefinitionPlugin(string str)
    {
        this.propertyName = str;
        // The index returned for the name is widened to long before becoming the EntityId, so
        // every handler built with the same name shares one definition id.
        this.propertyMasterId = (EntityId)(long)PropertyIdIndex.GetIndex(str);
        this.propertyType = FieldType.Text;
        this.requiredForAssetTypes = new List<ViewFileType>
        {
            ViewFileType.Drawing,
            ViewFileType.Model,
            ViewFileType.View
        };
        this.isRequired = true;
        this.maxValue = 2147483647;
        this.maxLength = 150;
        this.shouldRefresh = true;
    }

    public override string GetHandlerName() => this.propertyName;

    public override EntityId GetDefinitionId() => this.propertyMasterId;

    public override FieldType GetDataKind() => this.propertyType;

    public override List<ViewFileType> GetAssetTypes() => this.requiredForAssetTypes;

    /// <summary>
    /// The getters map to differently named fields: GetColumnWidth returns maxLength (150), GetSortPriority
    /// returns maxValue, CanSort returns isRequired and IsHidden returns
    /// shouldRefresh.
    /// </summary>
    public override int GetColumnWidth() => this.maxLength;

    public override int GetSortPriority() => this.maxValue;

    public override bool CanSort() => this.isRequired;

    public override bool IsHidden() => this.shouldRefresh;

    public override bool IsOptional() =>true;

    public override string GetNonEditableReason() => MessageFactory.Labels.GetPropertyDescription();

    /// <summary>
    /// Builds a property with no value; ApplyValues fills in TextValue after creating it.
    /// </summary>
    public override PluginWeb_Property CreateProperty() => new PluginWeb_Property
    {
        PropertyName            = this.GetHandlerName(),
        PropertyDefinitionMasterID = this.GetDefinitionId(),
        RequiredForAssetTypes   = this.GetAssetTypes(),
        PropertyType            = this.GetDataKind(),
        IsFontSubtle            = true
    };

    public override void ApplyValues(UploadControllerBase pipeline, List<PluginWeb_File> filesList)
    {
        // Values are copied only while inactive; once SetActive(true) has run, a later call on
        // this instance skips the copy.
        if (!this.IsActive())
        {
            // The dictionary is keyed by each file's NativeFileGuid.
            Dictionary<string, string> raw = pipeline.GetContext().GetFileValues(this.GetHandlerName());
            foreach (PluginWeb_File file in filesList)
            {
                // A file with no entry leaves value null and is skipped, just like whitespace
                // text, so an existing value is never blanked.
                raw.TryGetValue(file.NativeFileGuid, out var value);
                if (string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }
                // Updating the existing property in place keeps a file from holding two properties
                // with the same definition id.
                PluginWeb_Property propertyIfExists = file.GetPropertyIfExists(this.GetDefinitionId());

                if (propertyIfExists != null)
                {
                    propertyIfExists.TextValue = value;
                }
                else//we set the value for a new property
                {
                    PluginWeb_Property newProperty = this.CreateProperty();
                    newProperty.TextValue = value;
                    file.Properties.Add(newProperty);
                }
            }
        }

        if (this.IsHidden())
        {
            this.SetActive(true);
        }
    }

    protected override bool TryUpdateValue(UploadControllerBase pipeline, PluginWeb_File file, PluginWeb_Property property, object newValue, ref string error) => throw new NotImplementedException(ResourceStringLoader.LookupString(1372577382));

    public override bool ValidateFiles(UploadControllerBase pipeline, List<PluginWeb_File> filesList) => throw new NotImplementedException(ResourceStringLoader.LookupString(1372577382));

    public override string GetFileValue(PluginWeb_File file)
    {
        if (!this.IsActive())
        {
            // Reading before ApplyValues has activated the handler is an error.
            throw new PluginException(ResourceStringLoader.LookupString(1372577314));
        }
        // Returns null when the file has no property with this definition id.
        return file.GetPropertyIfExists(this.GetDefinitionId())?.TextValue;
    }

    public override bool IsAvailable(UploadControllerBase pipeline) => false;


    /// <summary>
    /// Every file is reported as not editable, with an empty error message.
    /// </summary>
    public override bool CheckEditable(UploadControllerBase pipeline, PluginWeb_File file, out string error)
    {
         error = string.Empty;
         return false;
    }

    public override bool MatchesFolders(List<PluginWeb_Folder> foldersPath, PluginWeb_File file) => false;

    /// <summary>
    /// Any value passes validation, with an empty error message.
    /// </summary>
    public override bool ValidateValue(PluginWeb_File file, PluginWeb_Property property, out string error)
    {
        error = string.Empty;
        return true;
    }

}
