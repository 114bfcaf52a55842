/*
 * Blocks the calling thread until a task finishes. It installs a private single-threaded
 * SynchronizationContext, posts a callback that awaits the task, and pumps that context's queue
 * until the callback posts a quit item. The context is current while the callback awaits, so the
 * callback's continuation is queued back to this thread and runs there. A failure is stored on the
 * context and rethrown by the loop wrapped in AggregateException. The previous context is restored
 * afterwards. ValueBox wraps a value and converts implicitly in both directions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

internal static class TaskExtensions
{
    /// <summary>Waits for the task to complete.</summary>
    public static void WaitSynchronously(this Task task)
    {
        SynchronizationContext oldContext = SynchronizationContext.Current;
        SingleThreadContext exSyncContext = new SingleThreadContext();
        SynchronizationContext.SetSynchronizationContext(exSyncContext);
        // SendOrPostCallback returns void, so this async lambda hands control back to the loop at
        // its first unfinished await.
        exSyncContext.Post(async _ =>
        {
            try
            {
                await task;
            }
            catch (Exception e)
            {
                // The exception is stored before the rethrow so the loop finds it right after the
                // item holding this code finishes.
                exSyncContext.SetException(e);
                throw;
            }
            finally
            {
                // Quit is queued on success and on failure alike. On failure the loop throws
                // before it reaches the quit item.
                exSyncContext.PostQuit();
            }
        }, null);
        try
        {
            exSyncContext.RunMessageLoop();
        }
        finally
        {
            // Runs even when the loop throws, so the previous context is always restored.
            SynchronizationContext.SetSynchronizationContext(oldContext);
        }
    }

    /// <summary> Waits for the task to complete and returns its result.</summary>
    public static T WaitSynchronously<T>(this Task<T> task)
    {
        SynchronizationContext oldContext = SynchronizationContext.Current;
        SingleThreadContext exSyncContext = new SingleThreadContext();
        SynchronizationContext.SetSynchronizationContext(exSyncContext);
        // The callback assigns ret before it queues quit, so ret holds the task's result once the
        // loop ends normally.
        T ret = default(T);
        exSyncContext.Post(async _ =>
        {
            try
            {
                ret = await task;
            }
            catch (Exception e)
            {
                exSyncContext.SetException(e);
                throw;
            }
            finally
            {
                exSyncContext.PostQuit();
            }
        }, null);
        try
        {
            exSyncContext.RunMessageLoop();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(oldContext);
        }
        return ret;
    }

    /// <summary> Implicit holder of a value.</summary>
    public sealed class ValueBox<T>
    {
        private T _value;

        public ValueBox(T value) { SetValue(value); }

        public T GetValue() { return _value; }

        public void SetValue(T value) { _value = value; }

        /// <summary>
        /// Converting a null box throws NullReferenceException.
        /// </summary>
        public static implicit operator T(ValueBox<T> r) { return r.GetValue(); }
        public static implicit operator ValueBox<T>(T value) { return new ValueBox<T>(value); }
    }

    private sealed class SingleThreadContext : SynchronizationContext
    {
        private bool done;
        private Exception innerException;
        /// <summary>
        /// Signalled by Post so an idle loop wakes up. The event resets itself after releasing one
        /// wait.
        /// </summary>
        readonly AutoResetEvent workItemsWaiting = new AutoResetEvent(false);
        readonly Queue<Tuple<SendOrPostCallback, object>> items =
            new Queue<Tuple<SendOrPostCallback, object>>();

        public Exception GetException()
        {
            return innerException;
        }

        public void SetException(Exception exception)
        {
            innerException = exception;
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            // Send is refused; work reaches the loop only through the Post queue.
            throw new NotSupportedException("We cannot send to our same thread");
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            // The queue is locked because Post may be called from threads other than the one
            // running the loop.
            lock (items)
            {
                items.Enqueue(Tuple.Create(d, state));
            }
            workItemsWaiting.Set();
        }

        public void PostQuit()
        {
            // Quit goes to the back of the queue, so items queued before it still run first.
            Post(_ => done = true, null);
        }

        public void RunMessageLoop()
        {
            while (!done)
            {
                Tuple<SendOrPostCallback, object> task = null;
                lock (items)
                {
                    if (items.Count > 0)
                    {
                        task = items.Dequeue();
                    }
                }
                if (task != null)
                {
                    task.Item1(task.Item2);
                    // The check runs after every item, so a stored failure ends the loop at the
                    // first item after it was set.
                    if (GetException() != null) // the method threw an exeption
                    {
                        throw new AggregateException("AsyncHelpers.Run method threw an exception.", GetException());
                    }
                }
                else
                {
                    // With the queue empty the loop sleeps until the next Post signals.
                    workItemsWaiting.WaitOne();
                }
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            // Copies return this same instance, so every copy shares one queue and one loop.
            return this;
        }
    }
}
