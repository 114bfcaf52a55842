/*
 * Attribute carrying one read-only string tag, set in the constructor; AllowMultiple lets several
 * tags stack on one assembly, property or field.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class TagAttribute : Attribute
{
    private readonly string _tag;

    public TagAttribute([MarkerAttribute3] string tag)
    {
        _tag = tag;
    }

    [MarkerAttribute3]
    public string Tag
    {
        get { return _tag; }
    }
}
