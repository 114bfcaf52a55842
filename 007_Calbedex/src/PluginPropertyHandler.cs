/*
 * Abstract base for a handler that owns one plugin property, found on each upload file by matching
 * the property's definition id to GetDefinitionId. RefreshProperties builds a fresh property for
 * each file with its editable and required state, and ApplyToFile hands a value to the subclass
 * and then refreshes that state. Once a value is set, NotifyDependents calls OnDependencyChanged
 * on every other handler in the controller's session whose definition id was registered here
 * through AddDependency. Subclasses supply the value logic, file filtering, validation and
 * editability through the abstract members.
 */
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;

internal abstract class PluginPropertyHandler
{
    private bool disableOtherPluginProperties;
    /// <summary>
    /// Definition ids of the handlers to notify when this handler's value changes; AddDependency
    /// keeps each id at most once.
    /// </summary>
    private readonly List<EntityId> _fieldIds = new List<EntityId>();

    public abstract string GetHandlerName();
    public abstract EntityId GetDefinitionId();
    public abstract FieldType GetDataKind();
    public abstract List<ViewFileType> GetAssetTypes();
    public abstract int GetColumnWidth();
    public abstract int GetSortPriority();
    public abstract bool CanSort();
    public abstract PluginWeb_Property CreateProperty();
    public abstract void UpdateFiles(UploadControllerBase controller, List<PluginWeb_File> fileList);
    protected abstract bool ApplyToFile(UploadControllerBase controller, PluginWeb_File file, PluginWeb_Property property, object value, ref string error);
    public abstract bool ValidateFiles(UploadControllerBase controller, List<PluginWeb_File> files);
    public abstract string GetFileValue(PluginWeb_File file);
    public abstract bool IsAvailable(UploadControllerBase controller);
    public abstract bool CheckEditable(UploadControllerBase controller, PluginWeb_File file, out string reason);
    public abstract bool IsRequired(List<PluginWeb_Folder> requiredFolders, PluginWeb_File file);

    protected PluginPropertyHandler()
    {
    }

    public virtual bool IsHidden()
    {
        return false;
    }

    /// <summary>
    /// Returns a protected flag that only SetActive changes; no member shown here reads it.
    /// </summary>
    protected bool IsActive()
    {
        return disableOtherPluginProperties;
    }

    protected void SetActive(bool value)
    {
        disableOtherPluginProperties = value;
    }

    public virtual bool IsOptional()
    {
        return false;
    }

    public virtual string GetNonEditableReason()
    {
        return string.Empty;
    }

    /// <summary>
    /// Returns false with a localized error when the file is null or has no property for this
    /// handler; in that case the subclass is not called and nothing is notified. When the subclass
    /// reports failure, the property's editable and required state are left as they were and no
    /// dependents are told.
    /// </summary>
    public bool ApplyToFile(UploadControllerBase controller, PluginWeb_File file, object value, ref string error)
    {
        PluginWeb_Property prop = FindProperty(file);

        if (prop == null)
        {
            error = string.Concat(ResourceStringLoader.LookupString(1372559679), file?.NativeCadName, ResourceStringLoader.LookupString(1372577659), GetHandlerName(), ResourceStringLoader.LookupString(1372577647));
            return false;
        }

        bool success = ApplyToFile(controller, file, prop, value, ref error);
        if (success)
        {
            prop.IsEditable = CheckEditable(controller, file, out string reason);
            prop.EditableReason = reason;
            // The required-folder list comes from the controller's session and is null when the
            // controller or session is null.
            prop.IsRequired = IsRequired(controller?.GetSession2()?.qgh(), file);
            NotifyDependents(controller, file, value);
        }

        return success;
    }

    public virtual bool CanApply()
    {
        return true;
    }

    public virtual List<CustomPropertyId> GetCustomPropertyIds()
    {
        return new List<CustomPropertyId>();
    }

    protected virtual void OnDependencyChanged(UploadControllerBase sender, PluginPropertyHandler sending, PluginWeb_File file, object value)
    {
    }

    public virtual void OnPropertyApplied(PluginWeb_File file, PluginWeb_Property previewProperty)
    {
    }

    public void AddDependency(EntityId fieldId)
    {
        if (!_fieldIds.Contains(fieldId)) _fieldIds.Add(fieldId);
    }

    /// <summary>
    /// Keeps only files whose asset type is in GetAssetTypes, which is called again for each file.
    /// </summary>
    public virtual List<PluginWeb_File> FilterFiles(List<PluginWeb_File> files)
    {
        return files.Where((file) => GetAssetTypes().Contains(file.FileAssetType)).ToList();
    }

    /// <summary>
    /// Each file gets a new property from CreateProperty, which is handed to AddOrMerge with the
    /// file's own list so repeated refreshes go through that helper.
    /// </summary>
    public void RefreshProperties(UploadControllerBase controller, List<PluginWeb_File> files)
    {
        files.ForEach(file =>
        {
            PluginWeb_Property fileProperty = CreateProperty();
            fileProperty.IsEditable = CheckEditable(controller, file, out string reason);
            fileProperty.EditableReason = reason;
            fileProperty.IsRequired = IsRequired(controller?.GetSession2()?.qgh(), file);
            PropertyListExtensions.AddOrMerge(file.Properties, fileProperty);
        });
    }

    /// <summary>
    /// Fails only when the property is marked required and GetFileValue returns null or empty;
    /// optional properties always pass.
    /// </summary>
    public virtual bool ValidateValue(PluginWeb_File file, PluginWeb_Property property, out string message)
    {
        if (property.IsRequired && string.IsNullOrEmpty(GetFileValue(file)))
        {
            message = MessageFactory.FromStringSlotOne(GetHandlerName()).ToLocalizedText();
            return false;
        }

        message = string.Empty;
        return true;
    }

    protected PluginWeb_Property FindProperty(PluginWeb_File file)
    {
        if (file == null)
        {
            return null;
        }

        // Both ids are cast to long before comparing, and List.Find returns the first match or
        // null.
        return file.Properties.Find(property => (long)property.PropertyDefinitionMasterID == (long)GetDefinitionId());
    }

    internal bool HasDependencies()
    {
        return _fieldIds.Count > 0;
    }

    /// <summary>
    /// Writes nothing to the files; for each file it sends the current GetFileValue text to
    /// dependents as the changed value.
    /// </summary>
    internal void ApplyToFiles(UploadControllerBase controller, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File file in files)
        {
            NotifyDependents(controller, file, GetFileValue(file));
        }
    }

    protected void NotifyDependents(UploadControllerBase controller, PluginWeb_File file, object value)
    {
        // With no registered ids this returns before the guard, so the controller may be null in
        // that case only.
        if (_fieldIds.Count <= 0) return;

        ArgumentGuards.ThrowIfNull(controller, ResourceStringLoader.LookupString(1372577615), ResourceStringLoader.LookupString(1372577588));

        foreach (PluginPropertyHandler pluginProperty in controller.GetSession2().FindAllCustomProperties(FilterOnField))
        {
            // Skipping itself means a handler that registered its own definition id is never
            // called back.
            if (pluginProperty == this) continue;

            // The file is dereferenced here, so it must be non-null whenever at least one
            // dependent is found.
            Logger.LogTrace(GetHandlerName() + ResourceStringLoader.LookupString(1372577535) + pluginProperty.GetHandlerName() + ResourceStringLoader.LookupString(1372577517) + file.NativeCadName, null);
            pluginProperty.OnDependencyChanged(controller, this, file, value);
        }
    }

    public virtual IEnumerable<PluginWeb_File> GetAffectedFiles(UploadControllerBase controller, List<PluginWeb_File> files)
    {
        return Enumerable.Empty<PluginWeb_File>();
    }

    private bool FilterOnField(PluginPropertyHandler property)
    {
        return _fieldIds.Contains(property.GetDefinitionId());
    }
}
