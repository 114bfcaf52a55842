/*
 * Holds a set of property values as plain fields with paired getters and setters, and exposes some
 * of them through the ICalbedexUser members. Those members read other properties: GetEmail returns
 * the code, GetOrganizationId the ReviewDate, GetDisplayName the reference and GetPermissions the
 * attachments. Setting those fields therefore changes what the user members report.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;
using System.Linq;

public sealed class BoxPropertyFilter : ICalbedexUser
{
    private string code;
    private Identifier2? userSiteId;
    private Identifier2? endDate;
    private string notes;
    private bool isArchived;
    private string status;
    /// <summary>
    /// GetAttachments returns this same list instance, so callers that change it change this
    /// object's list; GetPermissions hands out a copy instead.
    /// </summary>
    private List<IFileInfo> attachments;
    private bool isLocked;
    /// <summary>
    /// The list is stored and returned by reference, and no copy is made in either direction.
    /// </summary>
    private List<KeyValueRpc_IdString> tags;
    private Identifier2? parentId;
    private string reference;
    private BoxPropertyDropdown primaryDropdown;
    private BoxPropertyDropdown secondaryDropdown;

    public string Title { get; set; }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    public string Description { get; set; }

    public Identifier2? GetUserSiteId()
    {
        return userSiteId;
    }

    public void SetUserSiteId(Identifier2? value)
    {
        userSiteId = value;
    }

    public Identifier2? GetEndDate()
    {
        return endDate;
    }

    public void SetEndDate(Identifier2? value)
    {
        endDate = value;
    }

    public Identifier2? ReviewDate { get; set; }

    public string GetNotes()
    {
        return notes;
    }

    public void SetNotes(string value)
    {
        notes = value;
    }

    public bool GetIsArchived()
    {
        return isArchived;
    }

    public void SetIsArchived(bool value)
    {
        isArchived = value;
    }

    public string GetStatus()
    {
        return status;
    }

    public void SetStatus(string value)
    {
        status = value;
    }

    public List<IFileInfo> GetAttachments()
    {
        return attachments;
    }

    public void SetAttachments(List<IFileInfo> value)
    {
        attachments = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public List<KeyValueRpc_IdString> GetTags()
    {
        return tags;
    }

    public void SetTags(List<KeyValueRpc_IdString> value)
    {
        tags = value;
    }

    public Identifier2? GetParentId()
    {
        return parentId;
    }

    public void SetParentId(Identifier2? value)
    {
        parentId = value;
    }

    public string GetReference()
    {
        return reference;
    }

    public void SetReference(string value)
    {
        reference = value;
    }

    public BoxPropertyDropdown GetPrimaryDropdown()
    {
        return primaryDropdown;
    }

    public void SetPrimaryDropdown(BoxPropertyDropdown value)
    {
        primaryDropdown = value;
    }

    public BoxPropertyDropdown GetSecondaryDropdown()
    {
        return secondaryDropdown;
    }

    public void SetSecondaryDropdown(BoxPropertyDropdown value)
    {
        secondaryDropdown = value;
    }

    public List<IFileInfo> GetPermissions()
    {
        // ToList builds a new list, so adding to or removing from the result leaves attachments
        // untouched, though the IFileInfo items are shared. A null attachments field yields an
        // empty list rather than null.
        return GetAttachments()?.ToList() ?? new List<IFileInfo>();
    }

    public string GetEmail()
    {
        // Email reads the same field as GetCode and SetCode.
        return GetCode();
    }

    public Identifier2? GetOrganizationId()
    {
        // The organization id comes from ReviewDate rather than from a separate field, so it is
        // null whenever ReviewDate is.
        return ReviewDate;
    }

    public string GetDisplayName()
    {
        return GetReference();
    }
}
