using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Shared.Util;
using TalbeZa.Core.SharedCommands;

internal sealed class Deque<T> : LinkedList<T>
{
    // Methods
    public T Dequeue()
    {
        // An empty deque returns default(T) instead of throwing, so callers cannot tell it apart
        // from a stored default value.
        if (First == null)
        {
            return default(T);
        }
        T value = First.Value;
        RemoveFirst();
        return value;
    }

    public T PeekFirst()
    {
        // Like Dequeue, an empty deque yields default(T).
        if (First == null)
        {
            return default(T);
        }
        return First.Value;
    }

    public void PushFront(T item)
    {
        AddFirst(item);
    }
}
