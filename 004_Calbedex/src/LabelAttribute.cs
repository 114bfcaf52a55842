using System;

/// <summary>
/// Attribute to add a label to an assembly or a specific field or property.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public sealed class LabelAttribute([NotEmpty] string? label) : Attribute
{
    /// <summary>
    /// The label may be null, as the nullable type allows.
    /// </summary>
    private readonly string? _label = label;

    /// <summary>
    /// The label.
    /// </summary>
    [NotEmpty]
    public string? Label => _label;
}
