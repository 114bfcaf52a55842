using System;

/// <summary>
/// Marks a field with the key of its localized resource.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class ResourceKeyAttribute : Attribute
{
    private string _resourceKey;

    public ResourceKeyAttribute(string resourceKey)
    {
        // The constructor routes through the property setter, so the key is stored unchanged and
        // may be null.
        ResourceKey = resourceKey;
    }

    public string ResourceKey
    {
        get { return _resourceKey; }
        set { _resourceKey = value; }
    }
}
