/*
 * Holds either a success value or a failure value, picked by a flag set through Success, Failure
 * or the implicit conversions, and throws if the wrong side is read. Bind runs a function on the
 * success value and passes a failure through unchanged.
 */
using System;

/// <summary>
/// Represents a success or fail result of an operation
/// </summary>
struct Result<T0,T1>
{
    /// <summary>
    /// A default instance leaves this false, so it reads as a failure holding a default error.
    /// </summary>
    private readonly bool _isSuccess;

    readonly T0 _value;
    readonly T1 _fail;

    Result(T0 value, T1 fail,bool success)
    {
        _value = value;
        _fail = fail;
        _isSuccess = success;
    }

    public T0 Value() => _isSuccess ? _value :
        throw new InvalidOperationException("Can not read the value on a fail result");

    public T1 Error() => _isSuccess ?
        throw new InvalidOperationException("Can not read the fail on a success result") : _fail;


    public bool IsSuccess() => _isSuccess;

    public bool IsFailure() => !_isSuccess;


    public static Result<T0,T1> Success(T0 value)=> new Result<T0, T1>(value, default, true);
    public static Result<T0,T1> Failure(T1 fail) => new Result<T0, T1>(default, fail, false);

    public Result<R,T1> Bind<R>(Func<T0,Result<R,T1>> func)
    {
        if (_isSuccess) return func(Value());

        // Carries the same error over to a result whose success type is R.
        return new Result<R, T1>(default, Error(), false);
    }
    public Optional<T1> Bind(Func<T0,Optional<T1>> func)
    {
        if(_isSuccess) return func(Value());

        return new Optional<T1>(Error(),false);
    }

    /// <summary>
    /// Success keeps no value: default is passed with true, while failure passes its error with
    /// false.
    /// </summary>
    public Optional<T1> ToOption()=>_isSuccess? new Optional<T1>(default,true): new Optional<T1>(Error(), false);

    public static implicit operator Result<T0, T1>(T0 value) => Success(value);
    public static implicit operator Result<T0, T1>(T1 value) => Failure(value);

}
