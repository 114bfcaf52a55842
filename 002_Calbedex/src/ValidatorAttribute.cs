/*
 * An attribute that can be applied several times to a class, each instance storing one Type
 * exposed read-only through ValidatorType.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
[ValidatorAttribute(typeof(Attribute))]
public sealed class ValidatorAttribute : Attribute
{
    private readonly Type m_Type;

    public ValidatorAttribute([MarkerAttribute3]Type type)
    {
        m_Type = type;
    }

    [MarkerAttribute3]
    public Type ValidatorType { get { return m_Type; } }
}
