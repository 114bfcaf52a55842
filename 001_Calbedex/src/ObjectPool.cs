/*
 * Lock-guarded pool that hands out returned instances of T in first-in, first-out order, or a new
 * one from a constructor delegate compiled once per T when the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

internal sealed class ObjectPool<T> : IValueHolder where T : class, IAttachable<T>, new()
{
	private Queue<T> pool = new Queue<T>();

	private static readonly Func<T> factory = Expression.Lambda<Func<T>>(Expression.New(typeof(T)), Array.Empty<ParameterExpression>()).Compile();

	public object GetValue()
	{
		lock (pool)
		{
			if (pool.Count > 0)
			{
				return pool.Dequeue();
			}
		}
		return factory();
	}

	public void SetValue(object value)
	{
		lock (pool)
		{
			pool.Enqueue(value as T);
		}
	}
}
