using System;

/// <summary>
/// Attribute holding one label string, readable through LabelText and set only in the constructor.
/// </summary>
[AttributeUsage(
    AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property |
    AttributeTargets.Delegate)]
public sealed class LabelAttribute3 : Attribute
{
    private readonly string _comparisonOperator;

    public LabelAttribute3([Marker] string flag)
    {
        _comparisonOperator = flag;
    }

    [Marker]
    public string LabelText
    {
        get => _comparisonOperator;
    }
}
