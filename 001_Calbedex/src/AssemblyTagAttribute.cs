/*
 * Attribute holding one read-only tag string; it can be applied several times to an assembly,
 * property or field.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
    private readonly string _tag;

    public AssemblyTagAttribute([Marker] string tag)
    {
        _tag = tag;
    }

    [Marker]
    public string Tag
    {
        get { return _tag; }
    }
}
