/*
 * Defines an attribute for methods, properties, fields and parameters that stores one label string
 * and returns it through Label.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class LabelAttribute2 : Attribute
{
    private readonly string label;

    public LabelAttribute2([Marker] string label)
    {
        this.label = label;
    }

    [LocalizedText]
    public string Label => label;
}
