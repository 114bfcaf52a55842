using System;

/// <summary>
/// Represents a container that holds either a value or a failed value.
/// </summary>
/// <typeparam name="T0">The type of the contained value.</typeparam>
/// <typeparam name="T1">The type of the failed value.</typeparam>
[Transparent]
internal struct Either<T0, T1>
{
    /// <summary>
    /// True means the value side is active; the inactive field holds its type's default and is
    /// never returned.
    /// </summary>
    private readonly bool _hasValue;
    private readonly T0 _value;
    private readonly T1 _failValue;

    private Either(T0 value, T1 failValue, bool hasValue)
    {
        _value = value;
        _failValue = failValue;
        _hasValue = hasValue;
    }

    /// <summary>
    /// Gets the contained value.
    /// </summary>
    /// <returns>The contained value.</returns>
    /// <exception cref="System.InvalidOperationException"></exception>
    public T0 GetLeft()
    {
        if (_hasValue)
        {
            return _value;
        }
        else
        {
            throw new InvalidOperationException("El estado no posee valor.");
        }
    }

    /// <summary>
    /// Gets the contained failed value.
    /// </summary>
    /// <returns>The contained failed value.</returns>
    /// <exception cref="System.InvalidOperationException"></exception>
    public T1 GetRight()
    {
        if (_hasValue)
        {
            throw new InvalidOperationException("El estado no posee ningún tipo de error.");
        }
        else
        {
            return _failValue;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the value is successfully.
    /// </summary>
    public bool IsLeft()
    {
        return _hasValue;
    }

    /// <summary>
    /// Gets a value indicating whether the value is not successfully.
    /// </summary>
    public bool IsRight()
    {
        return !_hasValue;
    }

    /// <summary>
    /// Create the new <see cref="Either{T0, T1}"/> object.
    /// </summary>
    /// <param name="value">
    /// The contained successfully value.
    /// </param>
    /// <returns>
    /// The <see cref="Either{T0, T1}"/> object.
    /// </returns>
    public static Either<T0, T1> FromLeft(T0 value)
    {
        return new Either<T0, T1>(value, default, true);
    }

    /// <summary>
    /// Create the new <see cref="Either{T0, T1}"/> object.
    /// </summary>
    /// <param name="failValue">
    /// The contained failed value.
    /// </param>
    /// <returns>
    /// The <see cref="Either{T0, T1}"/> object.
    /// </returns>
    public static Either<T0, T1> FromRight(T1 failValue)
    {
        return new Either<T0, T1>(default, failValue, false);
    }

    /// <summary>
    /// Finally flat the two value to a single.
    /// </summary>
    /// <typeparam name="R">
    /// The new value type.
    /// </typeparam>
    /// <param name="func">
    /// The translate method.
    /// </param>
    public Either<R, T1> Bind<R>(Func<T0, Either<R, T1>> func)
    {
        if (_hasValue)
        {
            // Only the value side calls func, so func never sees a default placeholder and a
            // failure skips it entirely.
            return func(GetLeft());
        }
        else
        {
            // The failure value is carried unchanged into the new value type, so a chain of Bind
            // calls stops at the first failure.
            return new Either<R, T1>(default, GetRight(), false);
        }
    }

    /// <summary>
    /// Finally flat the two value to a single.
    /// </summary>
    /// <param name="func">
    /// The translate method.
    /// </param>
    public Option<T1> Bind(Func<T0, Option<T1>> func)
    {
        if (_hasValue)
        {
            return func(GetLeft());
        }
        else
        {
            return new Option<T1>(GetRight(), false);
        }
    }

    /// <summary>
    /// Drops the success value: success becomes an Option created with true and a default payload,
    /// failure keeps the failure value with false.
    /// </summary>
    public Option<T1> ToOption()
    {
        if (_hasValue)
        {
            return new Option<T1>(default, true);
        }
        else
        {
            return new Option<T1>(GetRight(), false);
        }
    }

    /// <summary>
    /// Create by successfully value..
    /// </summary>
    public static implicit operator Either<T0, T1>(T0 value)
    {
        return FromLeft(value);
    }

    /// <summary>
    /// If T0 and T1 are the same type these two conversions are ambiguous, so a value must then be
    /// wrapped through FromLeft or FromRight explicitly.
    /// </summary>
    public static implicit operator Either<T0, T1>(T1 value)
    {
        return FromRight(value);
    }
}
