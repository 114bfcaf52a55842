/*
 * An attribute that stores two boxed integer values, given as a pair or as one value used for
 * both. It can be placed several times on the same member.
 */
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field |
                AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true)]
public sealed class PairAttribute : Attribute
{
    private readonly object _first;
    private readonly object _second;

    /// <summary>
    /// The values are boxed as long or ulong, so a reader has to unbox them as the same type the
    /// constructor received.
    /// </summary>
    public PairAttribute(long first, long second)
    {
        _first = first;
        _second = second;
    }

    public PairAttribute(ulong first, ulong second)
    {
        _first = first;
        _second = second;
    }

    /// <summary>
    /// The single-value form stores one boxed object in both slots, so GetFirstValue and
    /// GetSecondValue return the same reference.
    /// </summary>
    public PairAttribute(long value)
    {
        object boxed = value;
        _second = boxed;
        _first = boxed;
    }

    public PairAttribute(ulong value)
    {
        object boxed = value;
        _second = boxed;
        _first = boxed;
    }

    public object GetFirstValue()
    {
        return _first;
    }

    public object GetSecondValue()
    {
        return _second;
    }
}
