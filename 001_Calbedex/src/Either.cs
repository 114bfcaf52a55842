/*
 * Holds either a success value or an error in one struct, and wraps plugin data together with one
 * match per report entry. Either keeps a flag that says which side is set. Its accessors throw
 * when the wrong side is read, and Bind runs the next step only on success, otherwise passing the
 * error on unchanged. PluginDataWrapper copies the data's Guid once at construction and turns each
 * entry into an UploadTargetMatch keyed by the entry's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Shared.Models;

[Compact]
internal struct Either<T0, T1>
{
    /// <summary>
    /// A default(Either) has this flag false, so it reads as a failure whose error is default(T1).
    /// </summary>
    private readonly bool _isSuccess;
    private readonly T0 _value;
    private readonly T1 _error;

    private Either(T0 value, T1 error, bool isSuccess)
    {
        _value = value;
        _error = error;
        _isSuccess = isSuccess;
    }

    public T0 GetValue()
    {
        if (!_isSuccess)
        {
            throw new InvalidOperationException(StringResolver.Resolve(539592776));
        }

        return _value;
    }

    public T1 GetError()
    {
        if (_isSuccess)
        {
            throw new InvalidOperationException(StringResolver.Resolve(539592829));
        }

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

    public static Either<T0, T1> Success(T0 value)
    {
        return new Either<T0, T1>(value, default(T1), true);
    }

    public static Either<T0, T1> Failure(T1 error)
    {
        return new Either<T0, T1>(default(T0), error, false);
    }

    public Either<R, T1> Bind<R>(Func<T0, Either<R, T1>> next)
    {
        if (!_isSuccess)
        {
            // The failure is carried into the new result type with its error unchanged, and next
            // is never invoked.
            return new Either<R, T1>(default(R), GetError(), false);
        }

        return next.Invoke(GetValue());
    }

    public Optional<T1> Bind(Func<T0, Optional<T1>> next)
    {
        if (!_isSuccess)
        {
            // On failure the error is returned with flag false without calling next; only a
            // success reaches next.
            return new Optional<T1>(GetError(), false);
        }

        return next.Invoke(GetValue());
    }

    public Optional<T1> ToOptional()
    {
        if (_isSuccess)
        {
            // The Optional's flag mirrors _isSuccess: a success yields default(T1) with true, and
            // a failure yields the error with false.
            return new Optional<T1>(default(T1), true);
        }

        return new Optional<T1>(GetError(), false);
    }

    public static implicit operator Either<T0, T1>(T0 value)
    {
        return Either<T0, T1>.Success(value);
    }

    public static implicit operator Either<T0, T1>(T1 error)
    {
        return Either<T0, T1>.Failure(error);
    }
}

internal sealed class PluginDataWrapper
{
    private readonly string _guid;
    private readonly Plugin_AbstractData _data;
    public IReadOnlyList<UploadTargetMatch> Items;
    public bool IsFlagged;

    public PluginDataWrapper(Plugin_AbstractData data, List<ReportEntryBase> entries)
    {
        _data = data;
        // The Guid is read once here, so GetGuid keeps returning this value even if the data's
        // Guid is later replaced.
        _guid = data.Guid;
        Items = BuildItems(entries);
    }

    private List<UploadTargetMatch> BuildItems(List<ReportEntryBase> entries)
    {
        // Each entry's zero-based position becomes its match's key as a string; for example, the
        // third entry gets "2".
        return entries.Select((entry, index) => CreateMatch(entry, index)).ToList();
    }

    public string GetGuid()
    {
        return _guid;
    }

    public Plugin_AbstractData GetData()
    {
        return _data;
    }

    private UploadTargetMatch CreateMatch(ReportEntryBase entry, int index)
    {
        return new UploadTargetMatch(GetData(), entry, index.ToString());
    }
}
