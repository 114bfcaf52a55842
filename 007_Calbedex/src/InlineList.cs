/*
 * A list struct that stores zero or one item inline and allocates a List<T> only when a second
 * item is added, with a three-value state recording which case holds. Add and RemoveAt change the
 * value they are called on and return a copy. Calling them on a temporary copy leaves the original
 * unchanged unless the result is stored; Clear takes the list by ref for the same reason.
 * Enumeration uses a small struct enumerator for the empty and single cases and the inner List's
 * enumerator otherwise.
 */
using System;
using System.Collections.Generic;

internal struct InlineList<T> : IEnumerable<T>, System.Collections.IEnumerable
{
	private enum InlineListState
	{
		Empty,
		Single,
		Multiple
	}

	private struct InlineEnumerator : IEnumerator<T>, System.Collections.IEnumerator, IDisposable
	{
		private T current;

		private int index;

		private int count;

		public object Current => current;

		T IEnumerator<T>.Current => current;

		/// <summary>
		/// The empty case passes a count of 0, so the first MoveNext already returns false.
		/// </summary>
		internal InlineEnumerator(T item, int itemCount = 1)
		{
			current = item;
			index = -1;
			count = itemCount;
		}

		public void Dispose()
		{
		}

		public bool MoveNext()
		{
			// With count 1, the first call moves index to 0 and returns true (0 < 1); the second
			// moves it to 1 and returns false.
			int next = index + 1;
			index = next;
			return next < count;
		}

		public void Reset()
		{
			index = -1;
		}
	}

	private InlineListState state;

	private T single;

	private List<T> items;

	public InlineList(T item)
	{
		state = InlineListState.Single;
		single = item;
		items = null;
	}

	public InlineList<T> Add(T item)
	{
		switch (state)
		{
		case InlineListState.Empty:
			state = InlineListState.Single;
			single = item;
			break;
		case InlineListState.Single:
			// The inline item is copied into the new list first, so order is kept.
			items = new List<T> { single, item };
			state = InlineListState.Multiple;
			break;
		case InlineListState.Multiple:
			items.Add(item);
			break;
		}
		return this;
	}

	public InlineList<T> RemoveAt(int index)
	{
		switch (state)
		{
		case InlineListState.Empty:
			throw new ArgumentOutOfRangeException();
		case InlineListState.Single:
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			// Only the state changes; the stale value in single is ignored from then on.
			state = InlineListState.Empty;
			break;
		case InlineListState.Multiple:
			// Once Multiple, the state never drops back, even at zero items; Count then reports
			// items.Count.
			items.RemoveAt(index);
			break;
		}
		return this;
	}

	public static void Clear(ref InlineList<T> list)
	{
		switch (list.state)
		{
		case InlineListState.Empty:
		case InlineListState.Single:
			list.state = InlineListState.Empty;
			break;
		case InlineListState.Multiple:
			// The allocated list is kept and emptied, so the state stays Multiple.
			list.items.Clear();
			break;
		}
	}

	[Frozen]
	public int Count()
	{
		return state switch
		{
			InlineListState.Empty => 0, 
			InlineListState.Single => 1, 
			InlineListState.Multiple => items.Count, 
			_ => throw new InvalidOperationException(), 
		};
	}

	public IEnumerator<T> GetEnumerator()
	{
		switch (state)
		{
		case InlineListState.Empty:
			return new InlineEnumerator(default(T), 0);
		case InlineListState.Single:
			return new InlineEnumerator(single);
		case InlineListState.Multiple:
			return items.GetEnumerator();
		}
		throw new InvalidOperationException();
	}

	public void ForEach(Action<T> action)
	{
		T arg = default(T);
		switch (state)
		{
		case InlineListState.Empty:
			break;
		case InlineListState.Single:
			action(single);
			break;
		case InlineListState.Multiple:
			foreach (T item in items)
			{
				arg = item;
				action(arg);
			}
			break;
		}
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
