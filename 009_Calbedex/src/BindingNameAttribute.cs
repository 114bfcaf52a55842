/*
 * Attribute that carries a lookup name for a property, field or parameter. The name is fixed at
 * construction and read back unchanged.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class BindingNameAttribute : Attribute
{
    private readonly string lookupName;

    public BindingNameAttribute([MarkerAttribute3] string lookupName)
    {
        this.lookupName = lookupName;
    }

    [MarkerAttribute3]
    public string LookupName
    {
        get
        {
            return lookupName;
        }
    }
}
