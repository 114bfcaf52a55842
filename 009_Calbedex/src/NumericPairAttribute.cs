using System;

/// <summary>
/// AllowMultiple lets one member carry several pairs.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true)]
public sealed class NumericPairAttribute : Attribute
{
    /// <summary>
    /// Stored as object so a pair keeps either long or ulong values; callers must unbox to the type
    /// that was passed in.
    /// </summary>
    private readonly object _minAcceptedRange;
    private readonly object _maxAcceptedRange;
    public NumericPairAttribute(long minAcceptedRange, long maxAcceptedRange)
    {
        _minAcceptedRange = minAcceptedRange;
        _maxAcceptedRange = maxAcceptedRange;
    }

    public NumericPairAttribute(ulong minAcceptedRange, ulong maxAcceptedRange)
    {
        _minAcceptedRange = minAcceptedRange;
        _maxAcceptedRange = maxAcceptedRange;
    }

    /// <summary>
    /// Single-value form sets the first value to a zero of the same type as the second value, so
    /// both unbox to the type that was passed in.
    /// </summary>
    public NumericPairAttribute(long maxAcceptedRange)
    {
        _minAcceptedRange = 0L;
        _maxAcceptedRange = maxAcceptedRange;
    }

    public NumericPairAttribute(ulong maxAcceptedRange)
    {
        _minAcceptedRange = 0UL;
        _maxAcceptedRange = maxAcceptedRange;
    }

    public object GetFirstValue()
    {
        return _minAcceptedRange;
    }

    public object GetSecondValue()
    {
        return _maxAcceptedRange;
    }
}
