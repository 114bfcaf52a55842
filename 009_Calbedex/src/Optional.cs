/*
 * Wraps a value with a flag in which true marks emptiness, so Of stores false and Empty stores
 * true. GetValue throws only for an empty optional, and the conversions from T0, from bool and to
 * bool build or read that flag directly.
 */
using System;

internal struct Optional<T0>
{
    // Set for an empty optional: Empty() and Either pass true here when there is no value.
    private readonly bool _hasValue;
    private readonly T0 _value;

    internal Optional(T0 value, bool hasValue)
    {
        _value = value;
        _hasValue = hasValue;
    }

    public T0 GetValue()
    {
        if (_hasValue)
            throw new InvalidOperationException("Value is not present.");
        return _value;
    }

    public bool HasValue()
    {
        return !_hasValue;
    }

    public bool IsEmpty()
    {
        return _hasValue;
    }

    public static Optional<T0> Empty()
    {
        return new Optional<T0>(default, true);
    }

    public static Optional<T0> Of(T0 value)
    {
        return new Optional<T0>(value, false);
    }

    public static implicit operator Optional<T0>(bool value)
    {
        // True becomes Empty, while false becomes Of(default), a present default value.
        if (value)
            return Empty();
        return Of(default);
    }

    public static implicit operator Optional<T0>(T0 value)
    {
        return Of(value);
    }

    public static implicit operator bool(Optional<T0> value)
    {
        // Returns the raw flag, so an empty optional converts to true.
        return value._hasValue;
    }
}
