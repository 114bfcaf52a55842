using System;

[AttributeUsage(AttributeTargets.Method)]
public sealed class CommandAttribute : Attribute
{
    private readonly string m_Property;

    /// <summary>
    /// The stored text is returned unchanged through Label.
    /// </summary>
    public CommandAttribute([Marker] string property)
    {
        m_Property = property;
    }

    [LocalizedText]
    public string Label => m_Property;
}
