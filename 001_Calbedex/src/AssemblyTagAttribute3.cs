/*
 * Assembly attribute, allowed several times per assembly, that keeps one constructor string and
 * exposes it read-only as Tag.
 */
using System;

[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute3 : Attribute
{
    readonly string BuildString;

    [Marker]
    public string Tag
    {
        get { return BuildString; }
    }

    public AssemblyTagAttribute3([Marker] string tag)
    {
        BuildString = tag;
    }
}
