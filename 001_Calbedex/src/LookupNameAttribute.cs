/*
 * An attribute for properties, fields and parameters that holds a name given at construction and
 * exposes it through Name.
 */
#region Namespaces

using System;

#endregion

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class LookupNameAttribute : Attribute
{
    /// <summary>
    /// Set only in the constructor, because Name has no setter.
    /// </summary>
    private readonly string name;

    public LookupNameAttribute([Marker] string name)
    {
        this.name = name;
    }

    [LocalizedText]
    public string Name
    {
        get
        {
            return name;
        }
    }
}
