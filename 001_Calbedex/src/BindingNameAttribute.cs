/*
 * Attribute, repeatable on one member, that attaches a name to a property, field or parameter and
 * returns it unchanged through Name.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class BindingNameAttribute : Attribute
{
    private readonly string name;

    public BindingNameAttribute([Marker] string name)
    {
        this.name = name;
    }

    /// <summary>
    /// Получает имя сущности.
    /// </summary>
    [Marker]
    public string Name => this.name;
}
