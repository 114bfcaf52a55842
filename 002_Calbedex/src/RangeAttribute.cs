/*
 * Attribute storing a boxed minimum and maximum that are both long or both ulong, so the getters
 * return object and callers must check the boxed type.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Delegate | AttributeTargets.Method, AllowMultiple = true)]
public sealed class RangeAttribute : Attribute
{
    private readonly object minimum;
    private readonly object maximum;

    public RangeAttribute(long minimum, long maximum)
    {
        this.minimum = minimum;
        this.maximum = maximum;
    }

    public RangeAttribute(ulong minimum, ulong maximum)
    {
        this.minimum = minimum;
        this.maximum = maximum;
    }

    /// <summary>
    /// A single value sets both bounds to it, so the range admits exactly that value.
    /// </summary>
    public RangeAttribute(long value)
    {
        object boxed = value;
        this.maximum = boxed;
        this.minimum = boxed;
    }

    public RangeAttribute(ulong value)
    {
        object boxed = value;
        this.maximum = boxed;
        this.minimum = boxed;
    }

    public object GetMinimum()
    {
        return this.minimum;
    }

    public object GetMaximum()
    {
        return this.maximum;
    }
}
