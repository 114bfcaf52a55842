/// <summary>
/// A plain holder for an id, a title and a description, exposed as read-write properties over
/// backing fields to meet the IContactInfo shape, with no checks on the values.
/// </summary>
internal sealed class ResourceInfo : IContactInfo
{
    private long id;

    private string title;

    private string description;

    public long Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }
}
