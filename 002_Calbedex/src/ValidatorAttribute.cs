using System;

/// <summary>
/// AllowMultiple allows a class to name several validator types.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
[ValidatorAttribute(typeof(Attribute))]
public sealed class ValidatorAttribute : Attribute
{
    private readonly Type m_Type;

    /// <summary>
    /// The type is stored unchecked; it is not verified to be a validator.
    /// </summary>
    public ValidatorAttribute([Annotation]Type type)
    {
        m_Type = type;
    }

    [Annotation]
    public Type ValidatorType { get { return m_Type; } }
}
