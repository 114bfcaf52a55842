/*
 * Blocks the calling thread until a task finishes by running a private single-threaded message
 * loop as the current synchronization context. Each AwaitSynchronously overload installs a fresh
 * SingleThreadSyncContext, posts an async lambda that awaits the task, and then pumps the queue.
 * Continuations of that await are posted back to the same context, so they run on the calling
 * thread. The lambda records any exception and posts a completion marker that ends the loop, and
 * the previous context is restored in finally. ValueWrapper is a small mutable holder with
 * implicit conversions to and from its value.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

internal static class TaskSyncExtensions {
    #region PUBLIC METHODS AND PROPERTIES

    //https://www.codeproject.com/Articles/152137/Using-Async-Await-Keywords-in-Wpf4-and-VS2010
    public static void AwaitSynchronously(this Task task) {

        //we save the syncronization context which is here the ui (but not always in our usage!)
        SynchronizationContext oldContext = SynchronizationContext.Current;

        // A new context per call gives each call its own queue and flag; it must be current before
        // the lambda runs so that the await resumes through it.
        var synch = new SingleThreadSyncContext();
        SynchronizationContext.SetSynchronizationContext(synch);

        try {
            // Post only queues the lambda; nothing runs until RunMessageLoop dequeues it on this
            // thread.
            synch.Post(async (msg) => {
                try {
                    await task;
                }
                catch (Exception ex) {
                    // Recorded so RunMessageLoop, which checks after each item, rethrows it on
                    // this thread inside an AggregateException.
                    synch.RecordException(ex);
                    throw;
                }
                finally {
                    synch.PostCompletionMarker();
                }
            }, null);

            // Blocks here until the marker item sets _done or a recorded exception is thrown.
            synch.RunMessageLoop();
        }
        finally {
            // Restores the caller's context even when the loop throws.
            SynchronizationContext.SetSynchronizationContext(oldContext);
        }
    }

    //https://www.codeproject.com/Articles/152137/Using-Async-Await-Keywords-in-Wpf4-and-VS2010
    public static T AwaitSynchronously<T>(this Task<T> task)
    {
        //we save the syncronization context which is here the ui (but not always in our usage!)
        SynchronizationContext oldContext = SynchronizationContext.Current;
   
        var synch = new SingleThreadSyncContext();
        SynchronizationContext.SetSynchronizationContext(synch);

        // ret is captured by the lambda and assigned before the marker is posted, so it holds the
        // task's result once the loop exits.
        T ret = default(T);

        try
        {
            synch.Post(async (msg) =>
            {
                try
                {
                    ret = await task;

                }
                catch (Exception ex)
                {
                    synch.RecordException(ex);
                    throw;
                }
                finally
                {
                    synch.PostCompletionMarker();
                }
            }, null);

            synch.RunMessageLoop();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(oldContext);
        }

        return ret;
    }

    /// <summary>
    /// Converting a null wrapper to T throws, because GetValue is called on it.
    /// </summary>
    public sealed class ValueWrapper<T>
    {
        T _value;
        public ValueWrapper(T value)
        {
            SetValue(value);

        }

        public T GetValue()
        {
            return _value;
        }

        public void SetValue(T value)
        {
            _value = value;
        }

        public static implicit operator T(ValueWrapper<T> d)
        {
            return d.GetValue();
        }

        public static implicit operator ValueWrapper<T> (T d)
        {
            return new ValueWrapper<T>(d);
        }


    }

    #endregion

    #region PRIVATE FIELDS AND PROPERTIES

    /// <summary>
    /// Callbacks may be posted from any thread under a lock on _items and are run one at a time by
    /// the thread inside RunMessageLoop.
    /// </summary>
    private sealed class SingleThreadSyncContext : SynchronizationContext
    {
        private bool _done;
        private Exception _exception;
        private readonly AutoResetEvent _workItemsWaiting = new AutoResetEvent(false);
        private readonly Queue<Tuple<SendOrPostCallback, object>> _items = new Queue<Tuple<SendOrPostCallback, object>>();

        public Exception GetException()
        {
            return _exception;
        }

        public void RecordException(Exception exception)
        {
            _exception = exception;
        }

        /// <summary>
        /// Synchronous Send is refused; only queued Post is supported.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            throw new NotSupportedException(StringTable.Get(1874162976));
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_items)
            {
                _items.Enqueue(Tuple.Create(d, state));
            }
            // AutoResetEvent keeps one pending signal, so a Post that lands between the empty
            // check and WaitOne still wakes the loop.
            _workItemsWaiting.Set();
        }

        public void PostCompletionMarker()
        {
            // The marker is itself a queued item, so _done is set only after every item posted
            // before it has run.
            Post(_ => _done = true, null);
        }

        public void RunMessageLoop()
        {
            while (!_done)
            {
                Tuple<SendOrPostCallback, object> item = null;
                lock (_items)
                {
                    if (_items.Count > 0)
                    {
                        item = _items.Dequeue();
                    }
                }
                if (item != null)
                {
                    item.Item1(item.Item2);
                    // Checked after every item, so a recorded exception stops the loop at once,
                    // before the completion marker is reached.
                    if (GetException() != null)
                    {
                        throw new AggregateException(StringTable.Get(1874162936), GetException());
                    }
                }
                else
                {
                    _workItemsWaiting.WaitOne();
                }
            }
        }

        /// <summary>
        /// Returns this same instance, so code that copies the context still posts into this queue.
        /// </summary>
        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    #endregion
}
