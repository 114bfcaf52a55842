/*
 * Class attribute, repeatable on one class, that stores one string given at construction and
 * exposes it read-only through Value.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class TagAttribute3 : Attribute
{
    private readonly string _value;

    public TagAttribute3([MarkerAttribute3] string value)
    {
        _value = value;
    }

    [MarkerAttribute3]
    public string Value
    {
        get { return _value; }
    }
}
