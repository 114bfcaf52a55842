using System;

/// <summary>
/// Mutable record of one uploaded item. Parent id is null for a top-level item, and the creation
/// time defaults to DateTime.MinValue until set.
/// </summary>
public sealed class UploadRecord3
{
    private long id;
    private long? parentId;
    private string title;
    private FileInfoRecord status;
    private string code;
    private DateTime createdAt;
    private string description;
    private string reference;
    private string location;
    private string notes;
    private TextValues owner;

    public long GetId()
    {
        return id;
    }

    public void SetId(long value)
    {
        id = value;
    }

    public long? GetParentId()
    {
        return parentId;
    }

    public void SetParentId(long? value)
    {
        parentId = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public FileInfoRecord GetStatus()
    {
        return status;
    }

    public void SetStatus(FileInfoRecord value)
    {
        status = value;
    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    public DateTime GetCreatedAt()
    {
        return createdAt;
    }

    public void SetCreatedAt(DateTime value)
    {
        createdAt = value;
    }

    public string GetDescription()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    public string GetReference()
    {
        return reference;
    }

    public void SetReference(string value)
    {
        reference = value;
    }

    public string GetLocation()
    {
        return location;
    }

    public void SetLocation(string value)
    {
        location = value;
    }

    public string GetNotes()
    {
        return notes;
    }

    public void SetNotes(string value)
    {
        notes = value;
    }

    public TextValues GetOwner()
    {
        return owner;
    }

    public void SetOwner(TextValues value)
    {
        owner = value;
    }
}
