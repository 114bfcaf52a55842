using System;
using System.Collections.Generic;

/// <summary>
/// Marks an assembly, property or field with a resource key.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class ResourceKeyAttribute : Attribute
{
    private readonly string key;

    /// <summary>
    /// Creates the attribute with the given key.
    /// </summary>
    public ResourceKeyAttribute([MarkerAttribute3] string type)
    {
        key = type;
    }

    /// <summary>
    /// The resource key.
    /// </summary>
    [MarkerAttribute3]
    public string Key => key;
}
