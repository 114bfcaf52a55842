using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using CustomPropertyId = Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId;

/// <summary>
/// Base of one upload property (a column of the upload window): creates it on files, fills and
/// applies its values, and passes changes on to its parent properties.
/// </summary>
internal abstract class BoxProperty
{
    private readonly List<Identifier2> _parentIds = new List<Identifier2>();
    private bool _loaded;

    public abstract string GetPropertyName();
    public abstract Identifier2 GetMasterId();
    public abstract PropertyDataType GetPropertyType();
    public abstract List<ModelType> GetRequiredForAssetTypes();
    public abstract int GetColumnWidth();
    public abstract int GetSortPriority();
    public abstract bool CanSort();
    public abstract PluginWeb_Property CreatePropertyDefinition();
    public abstract void UpdateFiles(UploadPluginBase e, List<PluginWeb_File> o);
    protected abstract bool TrySetValue(UploadPluginBase e, PluginWeb_File o, PluginWeb_Property p, object value, ref string text);
    public abstract bool ValidateFiles(UploadPluginBase e, List<PluginWeb_File> o);
    public abstract string GetDisplayValue(PluginWeb_File e);
    public abstract bool IsAvailable(UploadPluginBase e);
    public abstract bool CheckEditable(UploadPluginBase e, PluginWeb_File o, out string s);
    public abstract bool IsRequired(List<PluginWeb_Folder> e, PluginWeb_File o);

    public virtual string GetNonEditableReason() => string.Empty;

    /// <summary>
    /// A required property must have a value on the file.
    /// </summary>
    public virtual bool TryValidateValue(PluginWeb_File file, PluginWeb_Property property, out string message)
    {
        if (property.IsRequired && string.IsNullOrEmpty(GetDisplayValue(file)))
        {
            message = string.Concat(ResourceStringLoader.LookupString(1372538356), GetPropertyName());
            return false;
        }

        message = string.Empty;
        return true;
    }

    public virtual bool IsOptional() => false;

    protected bool IsLoaded() => _loaded;

    protected void SetLoaded(bool value) => _loaded = value;

    /// <summary>
    /// Puts the file's value back to its default after an empty input.
    /// </summary>
    public virtual void ResetValue(PluginWeb_File e, PluginWeb_Property o)
    {
    }

    /// <summary>
    /// Ids of the properties that take this one as their parent.
    /// </summary>
    public virtual List<CustomPropertyId> GetCustomPropertyIds() => new List<CustomPropertyId>();

    public Identifier2 GetId() => GetMasterId();

    /// <summary>
    /// Applies a value to the file's property. Only after a successful apply are editability and
    /// the required flag computed again and the child properties told.
    /// </summary>
    public bool TrySetValue(UploadPluginBase plugin, PluginWeb_File file, object value, ref string error)
    {
        PluginWeb_Property property = GetFileProperty(file);
        if (property == null)
        {
            error = string.Concat(StringTable.Get(1874078415), file?.NativeCadName, StringTable.Get(1874078154), GetPropertyName());
            return false;
        }

        bool success = TrySetValue(plugin, file, property, value, ref error);
        if (success)
        {
            property.IsEditable = CheckEditable(plugin, file, out string reason);
            property.EditableReason = reason;
            property.IsRequired = IsRequired(plugin?.UploadModel()?.GetFolders(), file);
            NotifyParents(plugin, file, value);
        }
        return success;
    }

    /// <summary>
    /// Takes the id of a parent property (one that lists this one among its GetCustomPropertyIds);
    /// each id is kept once, so a parent is told at most once per change.
    /// </summary>
    public void SetParentId(Identifier2 id)
    {
        if (!_parentIds.Contains(id)) _parentIds.Add(id);
    }

    /// <summary>
    /// Only a property with parents passes its values on to them.
    /// </summary>
    public virtual bool CanApplyToFiles() => _parentIds.Count > 0;

    /// <summary>
    /// Called on a parent when one of its child properties changed on a file.
    /// </summary>
    protected virtual void OnChildChanged(UploadPluginBase plugin, BoxProperty child, PluginWeb_File file, object value)
    {
    }

    public virtual List<PluginWeb_File> FilterFiles(List<PluginWeb_File> files)
    {
        return files.Where(file => GetRequiredForAssetTypes().Contains(file.FileAssetType)).ToList();
    }

    /// <summary>
    /// A property whose values are refreshed elsewhere is not prepared and filled with the others.
    /// </summary>
    public virtual bool ShouldRefresh() => false;

    /// <summary>
    /// Puts a fresh property on each file, merged into the file's list rather than appended.
    /// </summary>
    public void Prepare(UploadPluginBase plugin, List<PluginWeb_File> files)
    {
        files.ForEach(file =>
        {
            PluginWeb_Property property = CreatePropertyDefinition();
            property.IsEditable = CheckEditable(plugin, file, out string reason);
            property.EditableReason = reason;
            property.IsRequired = IsRequired(plugin?.UploadModel()?.GetFolders(), file);
            int index = file.Properties.FindIndex(p => (long)p.PropertyDefinitionMasterID == (long)property.PropertyDefinitionMasterID);
            if (index >= 0) file.Properties[index] = property;
            else file.Properties.Add(property);
        });
    }

    /// <summary>
    /// Fills in the values of a property that was left out when the others were filled (see
    /// ShouldRefresh), before its column is shown.
    /// </summary>
    public void PrepareAndUpdateFiles(UploadPluginBase plugin, List<PluginWeb_File> files)
    {
        List<PluginWeb_File> propertyFiles = FilterFiles(files);
        Prepare(plugin, propertyFiles);
        UpdateFiles(plugin, propertyFiles);
    }

    /// <summary>
    /// The file's property of this definition (the first with its id), or null.
    /// </summary>
    protected PluginWeb_Property GetFileProperty(PluginWeb_File file)
    {
        if (file == null)
        {
            return null;
        }
        return file.Properties.Find(property => (long)property.PropertyDefinitionMasterID == (long)GetMasterId());
    }

    /// <summary>
    /// Pushes the files' current values to the parent properties without applying anything.
    /// </summary>
    public void ApplyToFiles(UploadPluginBase plugin, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File file in files)
        {
            NotifyParents(plugin, file, GetDisplayValue(file));
        }
    }

    protected void NotifyParents(UploadPluginBase plugin, PluginWeb_File file, object value)
    {
        if (_parentIds.Count <= 0) return;

        ArgumentGuard.RequireNotNull(plugin, StringTable.Get(1874076085), StringTable.Get(1874076065));

        foreach (BoxProperty parent in plugin.UploadModel().FindAllCustomProperties(p => _parentIds.Contains(p.GetId())))
        {
            // A property listed among its own parents is skipped so it cannot recurse into itself.
            if (parent == this) continue;
            parent.OnChildChanged(plugin, this, file, value);
        }
    }
}
