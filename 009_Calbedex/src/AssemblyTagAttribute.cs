/*
 * Assembly-level attribute that may be applied several times to one assembly and holds a single
 * read-only string tag set at construction.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
    private readonly string tag;

    public AssemblyTagAttribute([MarkerAttribute3] string tag)
    {
        this.tag = tag;
    }

    [MarkerAttribute3]
    public string Tag
    {
        get
        {
            return tag;
        }
    }
}
