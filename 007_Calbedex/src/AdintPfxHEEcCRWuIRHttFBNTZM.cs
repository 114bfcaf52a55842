/*
 * Prepares PluginWeb_File records from project settings and an item collector, with FileMapper
 * leaving file creation and item/source filling to subclasses. InitializeNewFile gives a file
 * fresh identity and then calls ResetFileProperties, which resets box data, can apply the first
 * usable folder field, and clears the values of properties the collector defines.
 * ApplySourceSettings then merges filtered properties, an optional name and box data onto the same
 * file object. Triple is an immutable three-value holder compared by value, and NameNormalizer
 * lowercases a leading letter.
 */
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal abstract class FileMapper<T0, T1>
{
    public abstract PluginWeb_File CreateFile(T0 source);
    public abstract void FillFromItem(PluginWeb_File file, T1 item);
    public abstract void FillFromSource(PluginWeb_File file, IProjectSettings settings, IItemCollector collector, System.Nullable<EntityId> id);

    public virtual void ResetFileProperties(PluginWeb_File file, IItemCollector collector, bool skipFolder)
    {
        // BoxData is replaced before the folder is applied, so the folder values land on the fresh
        // default; swapping the order would wipe them.
        file.BoxData = PluginWeb_BoxData.GetDefault();
        if (!skipFolder)
        {
            ApplyPrimaryFolder(file, collector);
            file.GetPropertyIfExists((EntityId)(-989L))?.ClearValue();
        }
        
        // With no property list there is nothing to clear, so an empty list is created and the
        // method stops. A null collector also ends the method below, after only box data and
        // folder were reset.
        if (file.Properties == null)
        {
            file.Properties = new System.Collections.Generic.List<PluginWeb_Property>();
            return;
        }
        
        System.Collections.Generic.List<IFileNode> definitions = collector?.GetItems();
        if (definitions == null)
        {
            return;
        }
        // Collecting the user ids into a set makes each lookup constant time and collapses
        // duplicates; only properties whose master id is in the set lose their values.
        System.Collections.Generic.HashSet<EntityId> def = new(definitions.Select(static d => d.GetUser()));
        foreach (PluginWeb_Property? property in file.Properties)
        {
            if (def.Contains(property.PropertyDefinitionMasterID))
            {
                property.ClearValue();
            }
        }
    }

    private static void ApplyPrimaryFolder(PluginWeb_File file, IItemCollector collector)
    {
        // Picks the first field whose value is greater than -1, and a null value fails the test.
        // Example: values null, -1, 7 select the third field. If none qualifies, BoxData keeps its
        // default folder.
        IProjectSettings? primaryFolder = collector?.GetFields()?.FirstOrDefault(static f => (long?)f.GetDeadlineValue() > -1L);
        if (primaryFolder == null)
        {
            return;
        }
        file.BoxData.FolderId = primaryFolder.GetDeadlineValue();
        file.BoxData.Path = primaryFolder.GetTagText();
    }

    public virtual void InitializeNewFile(PluginWeb_File file, IItemCollector collector, bool skipFolder)
    {
        // Clears model links and upload history and gives a new random external id, so the file is
        // distinct from any earlier record; the name is taken from the native CAD name after
        // properties are reset.
        file.BuildingModelExternalId = null;
        file.BuildingModelId = (EntityId)0L;
        file.DrawingExternalId = System.Guid.NewGuid().ToString();
        file.LastUpload = null;
        file.ExistingBimTitle = null;
        ResetFileProperties(file, collector, skipFolder);
        file.FileName = file.NativeCadName;
        file.FileMappingState = Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.New;
    }

    public virtual void ApplySourceSettings(PluginWeb_File file, IProjectSettings settings, IItemCollector collector)
    {
        // Properties are the collector's items filtered by the settings' copied items. A null
        // settings or collector gives null, and the merge then only ensures the list exists.
        System.Collections.Generic.List<IDisplayInfo>? folderPermissions = settings?.CopyItems();
        var props = collector?.GetItems()?.ToFilteredPropertyList(folderPermissions);
        MergeProperties(file, props);

        string? fileName = settings?.GetDescriptionText();
        // A blank or whitespace-only description leaves the current file name.
        if (!string.IsNullOrWhiteSpace(fileName))
        {
            file.FileName = fileName;
        }

        // A CadBoxFilter takes precedence. In the second branch, settings may be null when only
        // the collector is a FilterState. Otherwise BoxData is left unchanged.
        if (settings is CadBoxFilter cadBoxFilter)
        {
            file.BoxData = PluginWeb_BoxData.From(cadBoxFilter);
        }
        else if (settings is BoxPropertyValue || collector is FilterState)
        {
            file.BoxData = PluginWeb_BoxData.From(settings as BoxPropertyValue, collector);
        }
    }

    private static void MergeProperties(PluginWeb_File file, System.Collections.Generic.List<PluginWeb_Property>? properties)
    {
        file.Properties ??= new();
        if (properties == null)
            return;

        foreach (PluginWeb_Property? p in properties)
        {
            // Matches on master id; if the list holds several entries with that id, only the first
            // one found is updated.
            PluginWeb_Property? existing = file.Properties.Find(c => (long)c.PropertyDefinitionMasterID == (long)p.PropertyDefinitionMasterID);
            if (existing == null)
            {
                file.Properties.Add(p);
            }
            else
            {
                // Beyond the shared values, text, date and dropdown values are overwritten from
                // the incoming property, even when those are null.
                PluginWeb_Property.CopySharedValues(p, existing);

                existing.TextValue = p.TextValue;
                existing.DateTimeValue = p.DateTimeValue;
                existing.DropdownValue = p.DropdownValue;
            }
        }
    }
}

/// <summary>
/// Holds three values fixed at construction; equality and hash code use each type's default
/// comparer, so instances with equal parts are equal.
/// </summary>
internal sealed class Triple<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 third;

    [System.Diagnostics.DebuggerHidden]
    public Triple(T0 first, T1 second, T2 third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    public T0 GetFirst()
    {
        return first;
    }

    public T1 GetSecond()
    {
        return second;
    }

    public T2 GetThird()
    {
        return third;
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object? obj)
    {
        Triple<T0, T1, T2>? tuple;
        // The as cast yields null for null or foreign objects, so those fall through to false; the
        // same reference returns true at once.
        if (ReferenceEquals(this, tuple = obj as Triple<T0, T1, T2>))
        {
            return true;
        }
        
        if (tuple != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, tuple.first) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, tuple.second))
        {
            return System.Collections.Generic.EqualityComparer<T2>.Default.Equals(third, tuple.third);
        }
        
        return false;
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Starts from a fixed seed, then for each part in order multiplies the running value by a
        // constant and adds that part's hash, with overflow wrapping.
        return unchecked(((-315908141 * -1521134295 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second)) * -1521134295 + System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(third));
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Null parts become null entries, which string.Format renders as empty text.
        object[] values = new object[3]
        {
            first?.ToString(),
            second?.ToString(),
            third?.ToString()
        };
        System.IFormatProvider provider = null;
        return string.Format(provider, ResourceStringLoader.LookupString(1372535257), values);
    }
}

/// <summary>
/// All four instance methods apply the same LowerFirstLetter rule.
/// </summary>
internal sealed class NameNormalizer
{
    public string NormalizeName(string e)
    {
        return LowerFirstLetter(e);
    }

    public string NormalizeTitle(string e)
    {
        return LowerFirstLetter(e);
    }

    public string NormalizeLabel(string e)
    {
        return LowerFirstLetter(e);
    }

    public string NormalizeKey(string e)
    {
        return LowerFirstLetter(e);
    }

    /// <summary>
    /// Lowercases only the first character, and only when there are at least two characters and the
    /// second is not uppercase. Examples: "Name" becomes "name", while "ID" and "A" stay unchanged.
    /// Null or empty input is returned as given.
    /// </summary>
    public static string LowerFirstLetter(string e)
    {
        if (string.IsNullOrEmpty(e))
        {
            return e;
        }

        if (!(e.Length <= 1 || char.IsUpper(e, 1)))
        {
            return e.Substring(0, 1).ToLower() + e.Substring(1);
        }

        return e;
    }
}
