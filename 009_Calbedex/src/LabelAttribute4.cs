/*
 * Method-only attribute that stores one label string from its constructor and exposes it read-only
 * as Label.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public sealed class LabelAttribute4 : Attribute
{
    readonly string _scale;

    // This is a positional argument
    public LabelAttribute4([MarkerAttribute3] string s)
    {
        _scale = s;
    }

    [Browsable]
    public string Label
    {
        get { return _scale; }
    }
}
