/*
 * Attribute carrying one text note, allowed repeatedly on assemblies, properties and fields, and
 * exposing that text read-only through Text.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class NoteAttribute : Attribute
{
    private readonly string _text;

    public NoteAttribute([MarkerAttribute3] string text)
    {
        _text = text;
    }

    [MarkerAttribute3]
    public string Text
    {
        get
        {
            return _text;
        }
    }
}
