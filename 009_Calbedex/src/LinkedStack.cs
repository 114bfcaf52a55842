/*
 * Stack on LinkedList with the list head as top; Pop and Peek return default(T) when empty, so
 * emptiness and a stored default look alike.
 */
using System.Collections.Generic;

internal sealed class LinkedStack<T> : LinkedList<T>
{
    public T Pop()
    {
        if (First == null)
        {
            return default(T);
        }
        T value = First.Value;
        RemoveFirst();
        return value;
    }

    public T Peek()
    {
        if (First == null)
        {
            return default(T);
        }
        return First.Value;
    }

    public void Push(T item)
    {
        AddFirst(item);
    }
}
