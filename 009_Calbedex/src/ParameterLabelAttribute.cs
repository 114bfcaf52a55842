/*
 * Parameter-only attribute that carries a label string and exposes it read-only as Label.
 */
using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterLabelAttribute(
    [MarkerAttribute3]
    string label
) : Attribute
{
    [MarkerAttribute3]
    public string Label => label;
}
