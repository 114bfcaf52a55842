/*
 * Holds either a success value of type T0 or an error of type T1, and _isSuccess says which one is
 * present. GetLeft and GetRight throw InvalidOperationException when asked for the case that is
 * not held. The two Bind overloads pass a failure's error through unchanged and call the binder
 * only on success. A default instance has _isSuccess false, so it counts as a failure carrying
 * default(T1).
 */
using System;

[Frozen]
internal struct Maybe<T0, T1>
{
    private readonly bool _isSuccess;
    private readonly T0 _value;
    private readonly T1 _error;

    private Maybe(T0 value, T1 error, bool isSuccess)
    {
        _value = value;
        _error = error;
        _isSuccess = isSuccess;
    }

    public T0 GetLeft()
    {
        if (!_isSuccess)
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372535385));
        return _value;
    }

    public T1 GetRight()
    {
        if (_isSuccess)
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372535430));
        return _error;
    }

    public bool IsSuccess()
    {
        return _isSuccess;
    }

    public bool IsFailure()
    {
        return !_isSuccess;
    }

    public static Maybe<T0, T1> FromValue(T0 value)
    {
        return new Maybe<T0, T1>(value, default(T1), true);
    }

    public static Maybe<T0, T1> FromError(T1 error)
    {
        return new Maybe<T0, T1>(default(T0), error, false);
    }

    public Maybe<R, T1> Bind<R>(Func<T0, Maybe<R, T1>> binder)
    {
        if (!_isSuccess)
            return new Maybe<R, T1>(default(R), GetRight(), false);
        return binder(GetLeft());
    }

    public Optional<T1> Bind(Func<T0, Optional<T1>> binder)
    {
        if (!_isSuccess)
            return new Optional<T1>(GetRight(), false);
        return binder(GetLeft());
    }

    /// <summary>
    /// Success maps to an Optional holding default(T1) with flag true, and failure maps to the
    /// error with flag false.
    /// </summary>
    public Optional<T1> ToOption()
    {
        if (_isSuccess)
            return new Optional<T1>(default(T1), true);
        return new Optional<T1>(GetRight(), false);
    }

    /// <summary>
    /// Either payload type converts implicitly, so a method can return a value or an error
    /// directly.
    /// </summary>
    public static implicit operator Maybe<T0, T1>(T0 value)
    {
        return FromValue(value);
    }

    public static implicit operator Maybe<T0, T1>(T1 error)
    {
        return FromError(error);
    }
}
