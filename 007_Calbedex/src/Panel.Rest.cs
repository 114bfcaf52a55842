using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.AssemblyConfig;

/// <summary>
/// Plain settings holder; the list getters return the stored instances, so callers edit the shared
/// lists directly and may get null if never set.
/// </summary>
internal sealed class BuildOptions : IToggleSettings
{
    private EntityId target;
    private bool isEnabled;
    private bool isVisible;
    private bool isLocked;
    private List<string> tags;
    private List<string> aliases;

    public EntityId GetTarget()
    {
        return target;
    }

    public void SetTarget(EntityId target)
    {
        this.target = target;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool isEnabled)
    {
        this.isEnabled = isEnabled;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool isVisible)
    {
        this.isVisible = isVisible;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool isLocked)
    {
        this.isLocked = isLocked;
    }

    public List<string> GetTags()
    {
        return tags;
    }

    public void SetTags(List<string> tags)
    {
        this.tags = tags;
    }

    public List<string> GetAliases()
    {
        return aliases;
    }

    public void SetAliases(List<string> aliases)
    {
        this.aliases = aliases;
    }
}

/// <summary>
/// Document model whose interface members forward to the plain accessors below.
/// </summary>
internal sealed class DocumentInfo : IFileNode, IUserHolder
{
    private long revision;
    private string title;
    private FieldType location;
    private List<KeyValueStringString> properties;
    private List<ViewFileType> entries;
    private int sortOrder;

    public long GetRevision()
    {
        return revision;
    }

    public void SetRevision(long revision)
    {
        this.revision = revision;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string title)
    {
        this.title = title;
    }

    public FieldType GetLocation()
    {
        return location;
    }

    public void SetLocation(FieldType location)
    {
        this.location = location;
    }

    public List<KeyValueStringString> GetProperties2()
    {
        return properties;
    }

    public void SetProperties(List<KeyValueStringString> properties)
    {
        this.properties = properties;
    }

    public List<ViewFileType> GetEntries()
    {
        return entries;
    }

    public void SetEntries(List<ViewFileType> entries)
    {
        this.entries = entries;
    }

    public int GetSortOrder()
    {
        return sortOrder;
    }

    public void SetSortOrder(int sortOrder)
    {
        this.sortOrder = sortOrder;
    }

    // Interface members delegating to the accessors above
    public string GetName()
    {
        return GetTitle();
    }

    public EntityId GetUser()
    {
        // Revision is exposed as the user id by an explicit cast, so the two values must stay in
        // step.
        return (EntityId)GetRevision();
    }

    public List<ViewFileType> GetFileTypes()
    {
        return GetEntries();
    }

    public FieldType GetFieldType()
    {
        return GetLocation();
    }

    public bool IsSelected()
    {
        // Every document reports itself as selected regardless of state.
        return true;
    }

    /// <summary>
    /// Forwards to GetProperties2 so the interface name and the accessor name do not collide.
    /// </summary>
    public List<KeyValueStringString> GetProperties()
    {
        return GetProperties2();
    }
}
