/*
 * Blocks the calling thread until a task finishes, running its continuations on that same thread.
 * Each RunSynchronously overload installs a private SynchronizationContext, posts an async
 * callback that awaits the task, then runs the context's message loop until a completion item sets
 * its done flag. The earlier context is restored afterwards. A fault in the task is recorded on
 * the context and rethrown from the loop inside an AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal static class TaskSyncExtensions
{
	public static void RunSynchronously(this Task task)
	{
		var oldContext = SynchronizationContext.Current;
		var synch = new SingleThreadSyncContext();
		SynchronizationContext.SetSynchronizationContext(synch);
		synch.Post(async _ =>
		{
			try
			{
				await task;
			}
			catch (Exception e)
			{
				synch.SetError(e);
				throw;
			}
			finally
			{
				synch.PostCompletion();
			}
		}, null);
		try
		{
			synch.RunMessageLoop();
		}
		finally
		{
			// Runs even when the loop throws, so the previous context is always restored.
			SynchronizationContext.SetSynchronizationContext(oldContext);
		}
	}

	public static T RunSynchronously<T>(this Task<T> task)
	{
		var oldContext = SynchronizationContext.Current;
		var synch = new SingleThreadSyncContext();
		SynchronizationContext.SetSynchronizationContext(synch);
		// Captured by the posted lambda and written only when the await succeeds; if the loop
		// throws, this return is not reached.
		T ret = default(T);
		synch.Post(async _ =>
		{
			try
			{
				ret = await task;
			}
			catch (Exception e)
			{
				synch.SetError(e);
				throw;
			}
			finally
			{
				// Posted rather than set directly, so done turns true only after the items queued
				// ahead of it have run.
				synch.PostCompletion();
			}
		}, null);
		try
		{
			synch.RunMessageLoop();
		}
		finally
		{
			SynchronizationContext.SetSynchronizationContext(oldContext);
		}
		return ret;
	}

	public sealed class ValueHolder<T0>
	{
		private T0 value;

		public ValueHolder(T0 value)
		{
			SetValue(value);
		}

		public T0 GetValue()
		{
			return value;
		}

		public void SetValue(T0 newValue)
		{
			value = newValue;
		}

		public static implicit operator T0(ValueHolder<T0> holder)
		{
			return holder.GetValue();
		}

		public static implicit operator ValueHolder<T0>(T0 value)
		{
			return new ValueHolder<T0>(value);
		}
	}

	/// <summary>
	/// Posting threads and the loop thread share the queue under a lock on the queue itself; the
	/// event wakes the loop when the queue is empty.
	/// </summary>
	private sealed class SingleThreadSyncContext : SynchronizationContext
	{
		private bool done;
		private Exception? innerException;
		private readonly AutoResetEvent workItemsWaiting = new AutoResetEvent(false);
		private readonly Queue<Tuple<SendOrPostCallback, object?>> items = new Queue<Tuple<SendOrPostCallback, object?>>();

		public SingleThreadSyncContext()
		{
		}

		public Exception? GetError()
		{
			return innerException;
		}

		public void SetError(Exception inner)
		{
			innerException = inner;
		}

		public override void Send(SendOrPostCallback d, object? state)
		{
			throw new NotSupportedException(@"We cannot send to our same thread");
		}

		public override void Post(SendOrPostCallback d, object? state)
		{
			var queue = items;
			var lockTaken = false;

			try
			{
				Monitor.Enter(queue, ref lockTaken);

				items.Enqueue(Tuple.Create(d, state));
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(queue);
				}
			}

			workItemsWaiting.Set(); //Will let us exit from the wait loop
		}

		public void PostCompletion()
		{
			Post(_ => done = true, null);
		}

		public void RunMessageLoop()
		{
			while (!done)
			{
				Tuple<SendOrPostCallback, object?>? task = null;

				//Get in line for the next item to grab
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

					// The error is set inside the callback that awaited the task, so checking
					// after each item stops the loop with that exception as the inner one.
					if (GetError() != null)
					{
						throw new AggregateException(@"An async void method has thrown an exception", GetError());
					}
				}
				else
				{
					//Wait until more items are posted
					workItemsWaiting.WaitOne();
				}
			}
		}

		/// <summary>
		/// Returning the same instance keeps continuations that copy the context on this queue and
		/// loop.
		/// </summary>
		public override SynchronizationContext CreateCopy()
		{
			// Don't copy the sync context
			return this;
		}
	}
}
