/*
 * Runs work on one captured SynchronizationContext and starts raw threads. CaptureSyncContext must
 * run before any Send, Post or RunExclusive, since those use the stored context without a null
 * check. The Send overloads run the delegate synchronously on that context, catch any exception
 * there and rethrow it on the caller with its original stack trace. Post queues work without
 * waiting.
 */
using System;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

internal static class ThreadHelper
{
    private static SynchronizationContext? _sc;

    /// <summary>
    /// Created unowned; it is only waited on and released inside RunExclusive.
    /// </summary>
    private static readonly Mutex Mutex = new(false);

    public static void CaptureSyncContext()
    {
        _sc = SynchronizationContext.Current;
    }

    public static void RunExclusive()
    {
        // The mutex is taken and released on the captured context's thread, which so owns it
        // when it releases it.
        Send(() =>
        {
            // Blocks while another caller holds the mutex, then releases at once, so the call just
            // waits out any current holder.
            Mutex.WaitOne();
            Mutex.ReleaseMutex();
        }, null);
    }

    public static void Send(Action action, object? state)
    {
        Exception? exception = null;
        _sc!.Send(_ =>
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                exception = ex;
            }
        }, state);
        if (exception is not null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }

    public static void Send(Action<object?> action, object? state)
    {
        Exception? exception = null;
        _sc!.Send(o =>
        {
            try
            {
                action(o);
            }
            catch (Exception e)
            {
                exception = e;
            }
        }, state);
        if (exception is not null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }

    public static T Send<T>(Func<T> func)
    {
        // Stays default if func throws, but the rethrow below then prevents it from being
        // returned.
        T result = default!;
        Exception? exception = null;
        _sc!.Send(_ =>
        {
            try
            {
                result = func();
            }
            catch (Exception e)
            {
                exception = e;
            }
        }, null);
        if (exception is not null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
        }

        return result;
    }

    /// <summary>
    /// Unlike Send, nothing is caught or awaited here; action runs later with state.
    /// </summary>
    public static void Post(Action<object?> action, object state)
    {
        var post = new SendOrPostCallback(action);
        _sc!.Post(post, state);
    }

    public static void StartThread(Action action)
    {
        // A foreground thread keeps the process running until action returns.
        var thread = new Thread(() => action());
        thread.Start();
    }

    public static void StartStaThread(Action action)
    {
        var thread = new Thread(() => action());
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    public static void StartBackgroundThread(Action action)
    {
        // A background thread does not keep the process alive.
        var thr = new Thread(action.Invoke)
        {
            IsBackground = true
        };
        thr.Start();
    }
}
