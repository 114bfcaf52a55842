/*
 * Attaches a free-text description to an assembly, property or field, repeatable on the same
 * target and readable through Description.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class NoteAttribute2 : Attribute
{
    private readonly string description;

    public NoteAttribute2([MarkerAttribute3] string description)
    {
        this.description = description;
    }

    [MarkerAttribute3]
    public string Description
    {
        get { return description; }
    }
}
