/*
 * Attribute that keeps the description given to its constructor and exposes it read-only through
 * Description. It is not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.All, Inherited = false)]
[ScopeAttribute(ScopeTargets.WithMembers)]
public sealed class LabelAttribute : Attribute
{
    private readonly string _description;

    public LabelAttribute([MarkerAttribute3] string description)
    {
        _description = description;
    }

    [MetadataAttribute3]
    public string Description
    {
        get
        {
            return _description;
        }
    }
}
