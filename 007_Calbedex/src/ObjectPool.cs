/*
 * Reuses instances of T through a queue guarded by a lock, building new ones only when the queue
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

/// <summary>
/// A simple object pool
/// </summary>
internal sealed class ObjectPool<T> : IReferenceSlot where T : class, ISyncable<T>, new()
{
    private readonly Queue<T> items = new Queue<T>();

    /// <summary>
    /// Compiled once per T to call T's parameterless constructor.
    /// </summary>
    private static readonly Func<T> factory = Expression.Lambda<Func<T>>(Expression.New(typeof(T))).Compile();

	public object Rent()
	{
		lock (items)
		{
			if (items.Count > 0)
			{
				return items.Dequeue();
			}
		}
		return factory();
	}

	public void Return(object e)
	{
		lock (items)
		{
			items.Enqueue(e as T);
		}
	}
}
