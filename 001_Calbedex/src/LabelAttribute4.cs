/*
 * Attribute allowed only on fields, carrying one text label that is set by the constructor and can
 * be read or replaced through Label.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class LabelAttribute4 : Attribute
{
    public LabelAttribute4(string label)
    {
        this.Label = label;
    }

    public string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.label = value;
        }
    }

    private string label;
}
