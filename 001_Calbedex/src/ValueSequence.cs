/*
 * Holds a sequence that keeps up to one item inline and allocates a List only when a second item
 * is added, with State telling which storage is live. Because it is a struct, Add and RemoveAt
 * change the variable they run on and return a copy of it. Copies taken in Many state share one
 * list, while copies in None or One state are independent, and Clear takes a ref so it changes the
 * caller's variable.
 */
using System;
using System.Collections.Generic;

internal struct ValueSequence<T0> : IEnumerable<T0>
{
    /// <summary>
    /// A default value is in None state, since None is the enum's first member and so 0.
    /// </summary>
    private State _state;
    private T0 _item0;
    private List<T0> _items;

    public ValueSequence(T0 item)
    {
        _state = State.One;
        _item0 = item;
        _items = null;
    }
    /// <summary>
    /// Add(a) from None stores a inline, Add(b) moves a and b into a new list, and Add(c) appends
    /// to it, giving Count 3.
    /// </summary>
    public ValueSequence<T0> Add(T0 item)
    {
        switch (_state)
        {
            case State.None:
                _state = State.One;
                _item0 = item;
                break;
            case State.One:
                _items = new List<T0>() { _item0, item };
                _state = State.Many;
                break;
            case State.Many:
                _items.Add(item);
                break;
        }
        return this;
    }
    /// <summary>
    /// Only index 0 is valid in One state; Many never returns to inline storage, so removing down
    /// to one item keeps the list.
    /// </summary>
    public ValueSequence<T0> RemoveAt(int index)
    {
        switch (_state)
        {
            case State.None:
                throw new ArgumentOutOfRangeException();
            case State.One:
                if (index != 0) throw new ArgumentOutOfRangeException();
                _state = State.None;
                break;
            case State.Many:
                _items.RemoveAt(index);
                break;
        }
        return this;
    }
    /// <summary>
    /// In Many state the shared list itself is emptied, so other copies holding it see zero items
    /// too.
    /// </summary>
    public static void Clear(ref ValueSequence<T0> sequence)
    {
        switch (sequence._state)
        {
            case State.None:
            case State.One:
                sequence._state = State.None;
                break;
            case State.Many:
                sequence._items.Clear();
                break;
        }
    }
    [Compact]
    public int Count() {
        switch (_state) {
            case State.None:
                return 0;
            case State.One:
                return 1;
            case State.Many:
                return _items.Count;
        }
        throw new System.InvalidOperationException();
    }
    /// <summary>
    /// None yields an enumerator with stop 0, so the first MoveNext is false; One yields the inline
    /// item once.
    /// </summary>
    public IEnumerator<T0> GetEnumerator() {
        switch (_state) {
            case State.None:
                return new SingleItemEnumerator(default(T0), 0);
            case State.One:
                return new SingleItemEnumerator(_item0, 1);
            case State.Many:
                return _items.GetEnumerator();
        }
        throw new System.InvalidOperationException();
    }
    public void ForEach(System.Action<T0> action) {
        switch (_state) {
            case State.None:
                break;
            case State.One:
                action.Invoke(_item0);
                break;
            case State.Many:
                foreach (T0 item0 in _items) {
                    action.Invoke(item0);
                }
                break;
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    private struct SingleItemEnumerator : IEnumerator<T0>
    {
        private readonly T0 _item;
        private int _index;
        private readonly int _stop;

        /// <summary>
        /// Index starts at -1 so the first MoveNext reaches 0; with stop 1 that call returns true
        /// and later calls return false.
        /// </summary>
        internal SingleItemEnumerator(T0 item, int stop = 1) {
            _item = item;
            _index = -1;
            _stop = stop;
        }
        public object Current {
            get {
                return _item;
            }
        }
        T0 IEnumerator<T0>.Current {
            get {
                return _item;
            }
        }
        public void Dispose() { }
        public bool MoveNext()
        {
            _index = _index + 1;
            if (_index >= _stop) {
                return false;
            }
            return true;
        }
        public void Reset() => _index = -1;
    }
    private enum State
    {
        None,
        One,
        Many
    }
}
