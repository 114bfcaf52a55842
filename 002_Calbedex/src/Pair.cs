using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;
    [DebuggerHidden]
    public Pair(T0 jsonService, T1 serverPath)
    {
        first = jsonService;
        second = serverPath;
    }
    public T0 GetFirst()
    {
        return first;
    }
    public T1 GetSecond()
    {
        return second;
    }
    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        Pair<T0, T1> other = obj as Pair<T0, T1>;
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        if (other != null && EqualityComparer<T0>.Default.Equals(first, other.first))
        {
            return EqualityComparer<T1>.Default.Equals(second, other.second);
        }

        return false;
    }
    [DebuggerHidden]
    public override int GetHashCode()
    {
        return unchecked((352133983 * -1521134295 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second));
    }
    [DebuggerHidden]
    public override string ToString()
    {
        T0 val = first;
        T1 val2 = second;
        object[] array = new object[2];
        array[0] = val != null ? val.ToString() : null;
        array[1] = val2 != null ? val2.ToString() : null;
        return string.Format(null, StringResolver.ResolveString(-1736956298), array);
    }
}
