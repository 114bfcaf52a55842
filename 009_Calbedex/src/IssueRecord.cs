using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class IssueRecord : IIssueRecord
{
    /// <summary>
    /// Plain field-backed accessors with no validation; null and empty values are stored as given.
    /// </summary>
    private Identifier2 issueId;

    private string id;

    private string title;

    private bool closed;

    private bool locked;

    private bool archived;

    private long? assigneeId;

    private DateTime? uploadedAt;

    private List<PluginFeature> types;

    private bool pending;

    private long? parentId;

    private bool pinned;

    [SpecialName]
    public Identifier2 GetIssueId()
    {
        return this.issueId;
    }

    [SpecialName]
    public void SetIssueId(Identifier2 value)
    {
        this.issueId = value;
    }

    [SpecialName]
    public string GetId()
    {
        return this.id;
    }

    [SpecialName]
    public void SetId(string value)
    {
        this.id = value;
    }

    [SpecialName]
    public string GetTitle()
    {
        return this.title;
    }

    [SpecialName]
    public void SetTitle(string value)
    {
        this.title = value;
    }

    [SpecialName]
    public bool IsClosed()
    {
        return this.closed;
    }

    [SpecialName]
    public void SetClosed(bool value)
    {
        this.closed = value;
    }

    [SpecialName]
    public bool IsLocked()
    {
        return this.locked;
    }

    [SpecialName]
    public void SetLocked(bool value)
    {
        this.locked = value;
    }

    [SpecialName]
    public bool IsArchived()
    {
        return this.archived;
    }

    [SpecialName]
    public void SetArchived(bool value)
    {
        this.archived = value;
    }

    [SpecialName]
    public long? GetAssigneeId()
    {
        return this.assigneeId;
    }

    [SpecialName]
    public void SetAssigneeId(long? value)
    {
        this.assigneeId = value;
    }

    /// <summary>
    /// Getter and setter share one name and differ only by parameter, as with IsPending.
    /// </summary>
    public DateTime? UploadedAt()
    {
        return this.uploadedAt;
    }

    public void UploadedAt(DateTime? value)
    {
        this.uploadedAt = value;
    }

    [SpecialName]
    public List<PluginFeature> GetTypes()
    {
        return this.types;
    }

    [SpecialName]
    public void SetTypes(List<PluginFeature> value)
    {
        this.types = value;
    }

    public bool IsPending()
    {
        return this.pending;
    }

    public void IsPending(bool value)
    {
        this.pending = value;
    }

    [SpecialName]
    public long? GetParentId()
    {
        return this.parentId;
    }

    [SpecialName]
    public void SetParentId(long? value)
    {
        this.parentId = value;
    }

    [SpecialName]
    public bool IsPinned()
    {
        return this.pinned;
    }

    [SpecialName]
    public void SetPinned(bool value)
    {
        this.pinned = value;
    }
}
