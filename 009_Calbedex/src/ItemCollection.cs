/*
 * A struct collection that keeps zero or one item inline and allocates a List only on the second
 * Add. Add and RemoveAt change the receiver and return a copy of it. Copies taken once the
 * collection is Multiple share the same List, while Empty and Single copies are independent.
 * ClearState takes the collection by ref so that it resets the caller's own variable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial struct ItemCollection<T> : IEnumerable<T>
{
    private StorageKind _kind;
    private T _single;
    private List<T> _items;

    public ItemCollection(T item)
    {
        _kind = StorageKind.Single;
        _single = item;
        _items = null;
    }

    public ItemCollection<T> Add(T item)
    {
        switch (_kind)
        {
            case StorageKind.Empty:
                _kind = StorageKind.Single;
                _single = item;
                break;
            case StorageKind.Single:
                // For example, Add(a) then Add(b) promotes the collection to a list holding [a,
                // b].
                _items = new List<T> { _single, item };
                _kind = StorageKind.Multiple;
                break;
            case StorageKind.Multiple:
                _items.Add(item);
                break;
        }
        return this;
    }

    public ItemCollection<T> RemoveAt(int index)
    {
        switch (_kind)
        {
            case StorageKind.Empty:
                throw new ArgumentOutOfRangeException();
            case StorageKind.Single:
                if (index != 0)
                    throw new ArgumentOutOfRangeException();
                // The collection becomes Empty, but _single still references the removed item.
                _kind = StorageKind.Empty;
                break;
            case StorageKind.Multiple:
                // Multiple never demotes, so the list is kept even at one or zero items, and
                // List.RemoveAt throws on a bad index.
                _items.RemoveAt(index);
                break;
        }
        return this;
    }

    public static void ClearState(ref ItemCollection<T> collection)
    {
        switch (collection._kind)
        {
            case StorageKind.Empty:
            case StorageKind.Single:
                collection._kind = StorageKind.Empty;
                return;
            case StorageKind.Multiple:
                // A cleared Multiple stays Multiple with an empty list, so the next Add appends to
                // it.
                collection._items.Clear();
                return;
        }
    }

    [Exclude]
    public int Count()
    {
        switch (_kind)
        {
            case StorageKind.Empty:
                return 0;
            case StorageKind.Single:
                return 1;
            case StorageKind.Multiple:
                return _items.Count;
        }
        // Reached only when _kind holds a value outside the three cases.
        throw new InvalidOperationException();
    }

    public IEnumerator<T> GetEnumerator()
    {
        switch (_kind)
        {
            case StorageKind.Empty:
                // A count of 0 makes MoveNext false at once, so nothing is yielded.
                return new Enumerator2(default(T), 0);
            case StorageKind.Single:
                return new Enumerator2(_single, 1);
            case StorageKind.Multiple:
                // This is the List's own enumerator, which throws if the list changes during
                // enumeration.
                return _items.GetEnumerator();
        }
        throw new InvalidOperationException();
    }

    /// <summary>
    /// An Empty collection does nothing.
    /// </summary>
    public void ForEach(Action<T> action)
    {
        switch (_kind)
        {
            case StorageKind.Single:
                action(_single);
                return;
            case StorageKind.Multiple:
                foreach (T item in _items)
                {
                    action(item);
                }
                return;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Yields the one stored value _count times. Current returns that value regardless of position.
    /// </summary>
    private struct Enumerator2 : IEnumerator<T>
    {
        private T _current;
        private int _position;
        private int _count;

        internal Enumerator2(T current, int count = 1)
        {
            _current = current;
            _position = -1;
            _count = count;
        }

        public object Current => _current;

        T IEnumerator<T>.Current => _current;

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            _position = _position + 1;
            // Position starts at -1, so with a count of 1 the first call is true and the second is
            // false.
            return _position < _count;
        }

        public void Reset()
        {
            _position = -1;
        }
    }
}
