using System;

/// <summary>
/// Attribute carrying a label key
/// </summary>
[AttributeUsage(AttributeTargets.All, Inherited = false)]
[ServiceBinding(ImplicitUseTargetFlags.WithMembers)]
public sealed class LocalizedLabelAttribute : Attribute
{
    /// <summary>
    /// Holds the key, not the display text; lookup of the text happens elsewhere.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Attribute carrying a label key
    /// </summary>
    public LocalizedLabelAttribute([Marker] string value)
    {
        _value = value;
    }

    /// <summary>
    /// Key of the label
    /// </summary>
    [LocalizedText]
    public string LabelKey
    {
        get { return _value; }
    }
}
