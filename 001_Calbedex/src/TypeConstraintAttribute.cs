/*
 * Attribute that may be placed several times on a class and keeps the Type passed to its
 * constructor in the read-only TargetType.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
[TypeConstraint(typeof(Attribute))]
public sealed class TypeConstraintAttribute : Attribute
{
    public TypeConstraintAttribute([Marker] Type targetType)
    {
        TargetType = targetType;
    }

    [Marker]
    public Type TargetType { get; }
}
