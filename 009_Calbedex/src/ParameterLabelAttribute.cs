using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterLabelAttribute(
    [MarkerAttribute3]
    string label
) : Attribute
{
    [Browsable]
    public string Label => label;
}
