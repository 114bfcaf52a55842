/*
 * Immutable pair of a value and a result with value equality: two pairs are equal when both parts
 * match under the default comparers. The hash mixes both parts, so equal pairs always hash alike
 * and a pair can serve as a dictionary key.
 */
using System.Collections.Generic;

internal sealed class ResultPair<TValue, TResult>
{
    private readonly TValue value;
    private readonly TResult result;

    public ResultPair(TValue Value, TResult Result)
    {
        value = Value;
        result = Result;
    }

    public TValue Value
    {
        get { return value; }
    }

    public TResult Result
    {
        get { return result; }
    }

    public override bool Equals(object obj)
    {
        ResultPair<TValue, TResult> other = obj as ResultPair<TValue, TResult>;
        // Fast path for the same instance, which skips both comparer calls.
        if ((object)this == other)
        {
            return true;
        }
        // The as-cast yields null for any other type, including a pair with different type
        // arguments, so such comparisons return false.
        return other != null
            && EqualityComparer<TValue>.Default.Equals(value, other.value)
            && EqualityComparer<TResult>.Default.Equals(result, other.result);
    }

    public override int GetHashCode()
    {
        // Unchecked lets the multiplications wrap on overflow instead of throwing.
        unchecked
        {
            int hash = -1277039024 * -1521134295;
            hash = (hash + EqualityComparer<TValue>.Default.GetHashCode(value)) * -1521134295;
            return hash + EqualityComparer<TResult>.Default.GetHashCode(result);
        }
    }

    public override string ToString()
    {
        // A null part goes in as null, which string.Format writes as an empty string.
        return string.Format(ResourceStringLoader.LookupString(1372488481), value?.ToString(), result?.ToString());
    }
}
