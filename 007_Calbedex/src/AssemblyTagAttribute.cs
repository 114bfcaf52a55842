/*
 * Assembly-level attribute, repeatable per assembly, that keeps one constructor string and exposes
 * it read-only through Value.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
    private readonly string value;

    public AssemblyTagAttribute([MarkerAttribute3] string value)
    {
        this.value = value;
    }

    [MarkerAttribute3]
    public string Value
    {
        get
        {
            return value;
        }
    }
}
