/*
 * Attribute holding one label string; it can be repeated on an assembly, a property or a field.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple=true)]
public sealed class LabelAttribute : Attribute
{
    private readonly string label;

    public LabelAttribute([Annotation] string label)
    {
        this.label = label;
    }

    [Annotation]
    public string Label =>
        this.label;
}
