/*
 * Carries a project key, a display name, a parent folder, a retry count and an item list as
 * mutable state. The get/set pairs store and return references as given, with no defaults other
 * than null and zero.
 */
using System.Collections.Generic;

internal sealed class ValidationTarget
{
    private PropertyDataType _parentFolder;
    private List<ModelType> _items;

    public Identifier2 ProjectKey { get; set; }

    public string DisplayName { get; set; }

    public PropertyDataType GetParentFolder()
    {
        return _parentFolder;
    }

    public void SetParentFolder(PropertyDataType parentFolder)
    {
        _parentFolder = parentFolder;
    }

    public int RetryCount { get; set; }

    public List<ModelType> GetItems()
    {
        return _items;
    }

    public void SetItems(List<ModelType> items)
    {
        _items = items;
    }
}
