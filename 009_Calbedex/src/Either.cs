/*
 * Holds either a left value or a right value, with a success flag recording which side is held,
 * and lets callers chain steps that stop at the first right value. Reading the side that is not
 * held throws InvalidOperationException. The implicit conversions from either type choose the
 * side.
 */
using System;

[Exclude]
internal struct Either<T0, T1>
{
    readonly bool success;
    readonly T0 result;
    readonly T1 error;

    private Either(T0 result, T1 error, bool success)
    {
        this.result = result;
        this.error = error;
        this.success = success;
    }

    public T0 GetLeft()
    {
        if (!success)
            throw new InvalidOperationException("Either not Success");

        return result;
    }

    public T1 GetRight()
    {
        if(success)
            throw new InvalidOperationException("Either is Succes");

        return error;
    }

    public bool IsLeft()
    {
        return success;
    }

    public bool IsRight()
    {
        return !success;
    }

    public static Either<T0, T1> Left(T0 result)
    {
        return new Either<T0, T1>(result, default(T1), true);
    }

    public static Either<T0, T1> Right(T1 error)
    {
        return new Either<T0, T1>(default, error, false);
    }

    public Either<R, T1> Bind<R>(Func<T0, Either<R, T1>> func)
    {
        if (success)
            return func(GetLeft());

        // Carries the right value into an Either of the new left type without calling func.
        return new Either<R, T1>(default, GetRight(), false);
    }

    /// <summary>
    /// On success returns whatever Optional func produces; otherwise returns the stored right value
    /// in an Optional flagged false.
    /// </summary>
    public Optional<T1> Bind(Func<T0,Optional<T1>> func)
    {
        if (success)
            return func(GetLeft());

        return new Optional<T1>(GetRight(), false);
    }

    /// <summary>
    /// On success yields an Optional holding default(T1) flagged true; otherwise it holds the
    /// stored right value flagged false.
    /// </summary>
    public Optional<T1> ToOption()
    {
        if (success)
        {
            T1? a0 = default(T1);
            return new Optional<T1>(a0, true);
        }

        return new Optional<T1>(GetRight(), false);
    }


    public static implicit operator Either<T0, T1>(T0 value) => Left(value);
    public static implicit operator Either<T0, T1>(T1 value) => Right(value);
}
