/*
 * Attribute for properties, fields and parameters that holds one string key, set once by the
 * constructor and read back through Key.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class LookupKeyAttribute : Attribute
{
    private readonly string value;

    public LookupKeyAttribute([NotEmpty] string value)
    {
        this.value = value;
    }
    
    [ReadOnlyMark]
    public string Key
    {
        get { return value; }
    }
}
