/*
 * Immutable pair of a Value and a Result with value equality. Two instances are equal when both
 * components match under the default equality comparers, and GetHashCode mixes the same two
 * components so that equal pairs hash alike.
 */
using System.Collections.Generic;

sealed class Pair3<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 m_Item1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 m_Item2;

    [System.Diagnostics.DebuggerHidden]
    public Pair3(T0 Value, T1 Result)
    {
        m_Item1 = Value;
        m_Item2 = Result;
    }

    public T0 Value
    {
        get
        {
            return m_Item1;
        }
    }

    public T1 Result
    {
        get
        {
            return m_Item2;
        }
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // Because the class is sealed, the as cast yields null for any other type or a null
        // argument, and the second check turns that into false.
        var tuple = obj as Pair3<T0, T1>;
        if (ReferenceEquals(this, tuple))
        {
            return true;
        }
        if (tuple == null)
        {
            return false;
        }

        return EqualityComparer<T0>.Default.Equals(m_Item1, tuple.m_Item1)
            && EqualityComparer<T1>.Default.Equals(m_Item2, tuple.m_Item2);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        int h0 = EqualityComparer<T0>.Default.GetHashCode(m_Item1);
        int h1 = EqualityComparer<T1>.Default.GetHashCode(m_Item2);
        // Component order matters, so a pair and its swapped counterpart generally hash
        // differently.
        return ((-2082489648 + h0) * -1521134295) + h1;
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Null components format as empty text, so a pair of nulls prints "(, )".
        return string.Format(null, "({0}, {1})", (object)m_Item1, (object)m_Item2);
    }
}
