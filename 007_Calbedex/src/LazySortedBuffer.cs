using System;
using System.Collections.Generic;

/// <summary>
/// Holds items in an array until Sort, then serves them largest-first from the sorted tail, with
/// items appended after Sort going to an ItemStore that Pop and Peek merge against.
/// </summary>
internal sealed class LazySortedBuffer<T> where T: class
{
	#region Private fields
	private ItemStore<T>.ItemComparer _compare;
	private ItemStore<T> _fullTree;
	private T[] _items;
	private int[] _itemsIndex;
	private int _itemsCount = 0;
	private int _arraySize;
	private bool _isSorted = false;
	#endregion

	#region Constructor
	/// <summary>
	/// Creates a new 'LazySortedBuffer' object with initial capacity 
	/// (if arrays must be grown the operation is O(N)).
	/// </summary>
	/// <param name="itemCapacity">Initial capacity</param>
	/// <param name="compare">Comparer delegate used by the sorter</param>
	public LazySortedBuffer(int itemCapacity, ItemStore<T>.ItemComparer compare)
	{
		_compare = compare;
		_fullTree = new ItemStore<T>(itemCapacity, compare);
		_items = new T[itemCapacity];
		_itemsCount = 0;
		_arraySize = itemCapacity;
		_isSorted = false;
	}
	#endregion

	#region IsExhausted
	public bool IsExhausted()
	{
		if (_itemsCount != 0) { return false; }
		return _fullTree.IsEmpty();
	}
	#endregion

	#region Swap
	private static void Swap(ref int o1, ref int o2)
	{
		int temp = o1;
		o1 = o2;
		o2 = temp;
	}
	#endregion

	#region Sort
	/// <summary>
	///  Sort the items, must be called before any 'Pop' or 'Peek'
	/// </summary>
	public void Sort()
	{
		Stack<SortRange> stack = new Stack<SortRange>();

		// a random pivot keeps an already sorted list from making the
		// quicksort complexity O(N^2).
		uint keyRandom = 2016473283;

		int from = 0;
		int to = _itemsCount - 1;
		// Sorts an index array rather than moving items, so the ids handed out by Append stay
		// valid positions in _items.
		_itemsIndex = new int[_itemsCount + 1];
		int longCount = 0;
		for (int ii = from; ii <= to; ii++) { _itemsIndex[ii] = longCount++; }

		Stack<SortRange> stackLocal = stack;
		SortRange stackElement;
		stackElement.Start = from;
		stackElement.End = to;
		stackLocal.Push(stackElement);

		while (stack.Count > 0)
		{
			SortRange element = stack.Pop();
			from = element.Start;
			to = element.End;

			// Ranges of ten or fewer items are left to the insertion sort below.
			while (to > (from + 10))
			{
				// A fixed seed with a linear congruential step, so the pivot sequence is the same
				// on every run; uint arithmetic wraps instead of overflowing.
				keyRandom = (keyRandom * 1539415821) + 1;
				int ix = from + (int)((long)keyRandom % (to - from + 1));

				int item = _itemsIndex[ix];
				_itemsIndex[ix] = _itemsIndex[from];
				_itemsIndex[from] = item;

				ix = from - 1;
				int jx = to + 1;

				while (true)
				{
					ix++;
					if (_compare(_items[_itemsIndex[ix]], _items[item]))
					{
						do
						{
							jx--;
						} while (!_compare(_items[item], _items[_itemsIndex[jx]]));

						Swap(ref _itemsIndex[ix], ref _itemsIndex[jx]);
						if (ix >= jx) { break; }
					}
				}
				Swap(ref _itemsIndex[ix], ref _itemsIndex[jx]);

				// Pushes the larger side and keeps looping on the smaller one, which bounds the
				// stack depth.
				if ((ix - from) < (to - jx))
				{
					Stack<SortRange> st = stack;
					stackElement.Start = jx + 1;
					stackElement.End = to;
					st.Push(stackElement);
					to = ix - 1;
				}
				else
				{
					Stack<SortRange> st = stack;
					stackElement.Start = from;
					stackElement.End = ix - 1;
					st.Push(stackElement);
					from = jx + 1;
				}
			}

			// insertion sort with shift
			for (int ii = (from + 1); ii <= to; ii++)
			{
				int temp1 = _itemsIndex[ii];
				int jj = ii;
				// Shifts while the item does not compare before its neighbour, so equal items keep
				// their order.
				while ((jj > from) && !_compare(_items[temp1], _items[_itemsIndex[jj - 1]]))
				{
					_itemsIndex[jj] = _itemsIndex[jj - 1];
					jj--;
				}
				_itemsIndex[jj] = temp1;
			}
		}

		// After sorting, new items no longer go into the array, so later Appends cannot grow it.
		_arraySize = _itemsCount;
		_isSorted = true;

		_fullTree.Heapify();
	}
	#endregion

	#region Append
	/// <summary>
	///  Add a new item on the sorter
	/// </summary>
	/// <param name="obj">New item</param>
	/// <returns>Item ID on the sorter, used on 'Release()'</returns>
	public PackedIdMask Append(T obj)
	{
		if (_isSorted)
		{
			return _fullTree.Enqueue(obj);
		}
		else
		{
			int addIndex = _itemsCount;
			_itemsCount++;
			if (_itemsCount >= _arraySize)
			{
				_arraySize *= 2;
				Array.Resize<T>(ref _items, _arraySize);
			}
			_items[addIndex] = obj;

			// Array items get negative ids, index 0 maps to -1, 5 to -6, so Release can tell them
			// from ids from the store, which are tested as non-negative.
			return new PackedIdMask() { packedId = (-addIndex - 1)};
		}
	}
	#endregion

	#region Pop
	/// <summary>
	///  Removes and returns the top item.
	/// </summary>
	/// <returns>Top item</returns>
	public T Pop()
	{
		if (_itemsCount == 0) { return _fullTree.Dequeue(); }

		T obj = _items[_itemsIndex[_itemsCount - 1]];
		if (!_fullTree.IsEmpty())
		{
			T treeObj = _fullTree.Peek();
			if (_compare(treeObj, obj))
			{
				return _fullTree.Dequeue();
			}
		}
		
		// Skips trailing slots cleared by Release so the next Pop or Peek never sees a released
		// item.
		do
		{
			_itemsCount--;
			if (_itemsCount <= 0) { break; }
		} while (_items[_itemsIndex[_itemsCount - 1]] == default(T));

		return obj;
	}
	#endregion

	#region Peek
	/// <summary>
	///  Returns the top item without removing it.
	/// </summary>
	/// <returns>Top item</returns>
	public T Peek()
	{
		if (_itemsCount == 0) { return _fullTree.Peek(); }

		T lastObj = _items[_itemsIndex[_itemsCount - 1]];
		if (!_fullTree.IsEmpty())
		{
			T treeObj = _fullTree.Peek();
			if (_compare(treeObj, lastObj))
			{
				return treeObj;
			}
		}

		return lastObj;
	}
	#endregion

	#region Release
	/// <summary>
	/// Remove an item from the sorter
	/// </summary>
	/// <param name="avlTree">Item ID on the sorter, obtained by 'Append'</param>
	public void Release(PackedIdMask avlTree)
	{
		int itemId = avlTree.packedId;
		if (itemId >= 0)
		{
			_fullTree.Remove(avlTree);
		}
		else
		{
			itemId = -(itemId + 1);
			// Clearing a slot only marks the item as released; the count shrinks only while the
			// released items are at the top.
			_items[itemId] = default(T);

			while ((_itemsCount > 0) && (_items[_itemsIndex[_itemsCount - 1]] == default(T)))
			{
				_itemsCount--;
			}
		}
	}
	#endregion

	#region Stack
	private struct SortRange
	{
		internal int Start;
		internal int End;
	}
	#endregion
}
