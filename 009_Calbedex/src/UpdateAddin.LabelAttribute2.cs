/*
 * Attribute that stores one string for an assembly, field or property and returns it as Label;
 * several may be applied to the same target.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly |
                AttributeTargets.Field | AttributeTargets.Property,
                AllowMultiple = true)]
public sealed class LabelAttribute2 : Attribute
{
    private readonly string _uri;
    public LabelAttribute2([MarkerAttribute3] string uri)
    {
        _uri = uri;
    }
    [MarkerAttribute3]
    public string Label
    {
        get
        {
            return _uri;
        }
    }
}
