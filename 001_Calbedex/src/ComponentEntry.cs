/*
 * Mutable holder pairing a name with a ContentNode and a list of WebFileUpload items; each
 * property reads or replaces its field with no checks.
 */
using System.Collections.Generic;

internal sealed class ComponentEntry
{
    private string name;

    private ContentNode content;

    private List<WebFileUpload> items;

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public ContentNode Content
    {
        get
        {
            return content;
        }
        set
        {
            content = value;
        }
    }

    /// <summary>
    /// The setter keeps the caller's list reference, so later edits to that list show here.
    /// </summary>
    public List<WebFileUpload> Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
        }
    }
}
