/*
 * Pools instances of T behind IValueHolder. GetValue hands out a queued instance when one is
 * available and builds a new one otherwise. SetValue puts an instance back for reuse.
 */
using System;
using System.Collections.Generic;

internal sealed class ObjectPool<T> : IValueHolder where T : class, IRegistrable<T>, new()
{
    Queue<T> queue = new Queue<T>();

    /// <summary>
    /// Built once per T from a compiled constructor expression.
    /// </summary>
    static readonly Func<T> factory =
        System.Linq.Expressions.Expression.Lambda<Func<T>>(
            System.Linq.Expressions.Expression.New(typeof(T))).Compile();

    public object GetValue()
    {
        lock (queue)
        {
            if (queue.Count > 0)
                return queue.Dequeue();
        }

        // Construction happens outside the lock, so only queue access is serialized.
        return factory();
    }

    public void SetValue(object instance)
    {
        lock (queue)
        {
            queue.Enqueue(instance as T);
        }
    }
}
