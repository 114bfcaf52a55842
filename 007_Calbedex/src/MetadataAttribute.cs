/*
 * An attribute that carries a pair of numbers, stored boxed as object. AllowMultiple lets several
 * be stacked on one target. Each getter returns a boxed long or ulong, depending on which
 * constructor was used.
 */
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true)]
public sealed class MetadataAttribute : Attribute
{
    private readonly object primaryValue;
    private readonly object secondaryValue;

    public MetadataAttribute(long primary, long secondary)
    {
        primaryValue = primary;
        secondaryValue = secondary;
    }

    public MetadataAttribute(ulong primary, ulong secondary)
    {
        primaryValue = primary;
        secondaryValue = secondary;
    }

    /// <summary>
    /// The single-value form stores the same boxed object in both fields. The box has the
    /// constructor's type, so unboxing a ulong-built value as long throws InvalidCastException.
    /// </summary>
    public MetadataAttribute(long value)
    {
        object boxed = value;
        secondaryValue = boxed;
        primaryValue = boxed;
    }

    public MetadataAttribute(ulong value)
    {
        object boxed = value;
        secondaryValue = boxed;
        primaryValue = boxed;
    }

    public object GetPrimaryValue()
    {
        return primaryValue;
    }

    public object GetSecondaryValue()
    {
        return secondaryValue;
    }
}
