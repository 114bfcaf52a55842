/*
 * Defines the base for handlers that each own one property on uploaded file records: they attach
 * it, fill it in, validate it and pass changes on to linked handlers. Subclasses supply the
 * property definition, allowed asset types, editable and required rules, and the logic that writes
 * the value. ApplyToAll adds a fresh property to every file. The public TryApplyValue finds that
 * property by definition id, calls the subclass hook, refreshes the flags, then notifies handlers
 * registered through AddDefinition. It finds those handlers through the coordinator's active
 * cache.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal abstract class FileUploadHandler
{
    /// <summary>
    /// Definition ids of other properties that react when this handler applies a value;
    /// AddDefinition keeps it free of duplicates, and while it is empty PropagateToOthers returns
    /// at once.
    /// </summary>
    private readonly List<EntityId> _linkedPropertyTypes = new List<EntityId>();

    /// <summary>
    /// Only read and written through GetReady and SetReady; the base class never checks it.
    /// </summary>
    private bool _isReady;

    public abstract string GetPluginWebEditableReasonPropertyGuid();

    public abstract EntityId PropertyDefinition();

    public abstract PropertyTypeEnum PropertyType();

    public abstract List<DocumentKind> AllowedAssetTypes();

    public abstract int Priority();

    public abstract int Category();

    public abstract bool IsMultiValued();

    public abstract PluginWeb_Property CreateProperty();

    public abstract void ApplyToFiles(UploadCoordinator state, List<PluginWeb_File> pluginWebFiles);

    /// <summary>
    /// Subclass hook that writes the value; fieldValue is by ref so it can carry input in and a
    /// message out, and a false result skips the flag refresh and propagation.
    /// </summary>
    protected abstract bool TryApplyValue(UploadCoordinator state, PluginWeb_File fileResponse, PluginWeb_Property propertyResponse, object userData, ref string fieldValue);

    public abstract bool ValidateFiles(UploadCoordinator state, List<PluginWeb_File> pluginWebFiles);

    public abstract string GetName(PluginWeb_File pluginWebFile);

    public abstract bool IsEnabled(UploadCoordinator state);

    public abstract bool IsEditableFor(UploadCoordinator state, PluginWeb_File pluginWebFile, out string disabledReason);

    public abstract bool IsRequiredIn(List<PluginWeb_Folder> pluginWebDescipline, PluginWeb_File pluginWebFile);

    public virtual bool IsHidden()
    {
        return false;
    }

    protected bool GetReady()
    {
        return _isReady;
    }

    protected void SetReady(bool value)
    {
        _isReady = value;
    }

    /// <summary>
    /// Called on each linked handler, with self being the handler whose value just changed.
    /// </summary>
    protected virtual void OnPropertyApplied(UploadCoordinator state, FileUploadHandler self, PluginWeb_File fileResponse, object userData)
    {
    }

    public virtual void OnFileUpdated(PluginWeb_File fileResponse, PluginWeb_Property propertyResponse)
    {
    }

    public void AddDefinition(EntityId linkedPropertyType)
    {
        if (!_linkedPropertyTypes.Contains(linkedPropertyType))
        {
            _linkedPropertyTypes.Add(linkedPropertyType);
        }
    }

    public virtual List<PluginWeb_File> FilterHandledFiles(List<PluginWeb_File> pluginWeb_Files)
    {
        // Keeps only files whose FileAssetType appears in AllowedAssetTypes(), which is called
        // again for each file.
        List<PluginWeb_File> cleansedFiles = pluginWeb_Files.Where(IsApplicableFileAssetType).ToList();
        return cleansedFiles;
    }

    public void ApplyToAll(UploadCoordinator state, List<PluginWeb_File> pluginWeb_Files)
    {
        pluginWeb_Files.ForEach(delegate(PluginWeb_File file)
        {
            // Each file gets its own property instance, with editable, reason and required values
            // computed for that file.
            PluginWeb_Property metadataAttributeResponse = CreateProperty();
            metadataAttributeResponse.IsEditable = IsEditableFor(state, file, out var value);
            metadataAttributeResponse.EditableReason = value;
            // A null coordinator or cache passes a null discipline list on to IsRequiredIn.
            metadataAttributeResponse.IsRequired = IsRequiredIn(state?.ActivePBSCacheData()?.GetDisciplines(), file);
            PropertyExtensions.AddOrMergeProperty(file.Properties, metadataAttributeResponse);
        });
    }

    public bool TryApplyValue(
        UploadCoordinator state,
        PluginWeb_File fileResponse,
        object userData,
        ref string fieldValue)
    {
        PluginWeb_Property propertyResponse = FindPropertyFor(fileResponse);
        if (propertyResponse == null)
        {
            // A null file also ends here, because FindPropertyFor returns null for it; fieldValue
            // is replaced by the message.
            fieldValue = "PluginWeb_Property is not found in " + fileResponse?.NativeCadName + " for " + GetPluginWebEditableReasonPropertyGuid() + ", this is unexpected behaviour.";
            return false;
        }

        bool flag = TryApplyValue(state, fileResponse, propertyResponse, userData, ref fieldValue);
        if (flag)
        {
            string value;
            // The flags are recomputed so they match the file after the value was applied.
            propertyResponse.IsEditable = IsEditableFor(state, fileResponse, out value);
            propertyResponse.EditableReason = value;
            propertyResponse.IsRequired = IsRequiredIn(state?.ActivePBSCacheData()?.GetDisciplines(), fileResponse);
            // Linked handlers are told only after a successful apply.
            PropagateToOthers(state, fileResponse, userData);
        }

        return flag;
    }

    public virtual bool IsPropertyDisabled()
    {
        return false;
    }

    public virtual string GetHelpText()
    {
        return string.Empty;
    }

    public virtual bool SupportsMultipleFiles()
    {
        return true;
    }

    public virtual List<CustomPropertyId> GetCustomPropertyIds()
    {
        return new List<CustomPropertyId>();
    }

    public virtual bool ValidateRequired(PluginWeb_File pluginWebFile, PluginWeb_Property pluginWebProperty, out string validationString)
    {
        // A property that is not required always passes, with an empty message.
        if (!pluginWebProperty.IsRequired)
        {
            validationString = string.Empty;
            return true;
        }

        // Whether a value is present is judged from GetName for the file, not from the property
        // object.
        if (string.IsNullOrEmpty(GetName(pluginWebFile)))
        {
            validationString = ErrorCatalog.MissingRequiredValue(GetPluginWebEditableReasonPropertyGuid()).GetMessage();
            return false;
        }

        validationString = string.Empty;
        return true;
    }

    protected PluginWeb_Property FindPropertyFor(PluginWeb_File fileResponse)
    {
        if (fileResponse != null)
        {
            // Returns the first property whose master definition id matches this handler's, or
            // null when none does.
            return fileResponse.Properties.Find(IsOwnProperty);
        }

        return null;
    }

    protected void PropagateToOthers(UploadCoordinator state, PluginWeb_File fileResponse, object userData)
    {
        if (_linkedPropertyTypes.Count <= 0)
        {
            return;
        }

        // The coordinator is required only when links exist, so this check comes after the early
        // return.
        ArgumentGuard.RequireNotNull(state, StringResolver.Resolve(539571878), StringResolver.Resolve(539571867));
        foreach (FileUploadHandler linkedHandler in state.ActivePBSCacheData().GetLinkedPropertyTypes(IsLinkedHandler))
        {
            // Skipped so a handler listed among its own linked definitions does not notify itself.
            if (linkedHandler == this)
            {
                continue;
            }

            Logger.LogInformation(GetPluginWebEditableReasonPropertyGuid() + StringResolver.Resolve(539571926) + linkedHandler.GetPluginWebEditableReasonPropertyGuid() + StringResolver.Resolve(539571908) + fileResponse.NativeCadName, null);
            linkedHandler.OnPropertyApplied(state, this, fileResponse, userData);
        }
    }

    public EntityId GetDefinition()
    {
        return PropertyDefinition();
    }

    private bool IsApplicableFileAssetType(PluginWeb_File pluginWebFile)
    {
        return AllowedAssetTypes().Contains(pluginWebFile.FileAssetType);
    }

    private bool IsOwnProperty(PluginWeb_Property metadataAttribute)
    {
        return (long)metadataAttribute.PropertyDefinitionMasterID == (long)PropertyDefinition();
    }

    private bool IsLinkedHandler(FileUploadHandler handler)
    {
        // The link is one-way: a handler counts when its definition is in this handler's list,
        // whatever its own list holds.
        return _linkedPropertyTypes.Contains(handler.PropertyDefinition());
    }
}
