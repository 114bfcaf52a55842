/// <summary>
/// Immutable generic pair whose equality, hash and text form come from both components through the
/// default equality comparers. Pairs with equal components therefore compare and hash alike.
/// Debugger attributes hide the backing fields and step over the members.
/// </summary>
sealed class ValueResultPair<T0, T1>
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly T0 first;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly T1 second;
  [System.Diagnostics.DebuggerHidden]
  public ValueResultPair(T0 value, T1 result)
  {
    first = value;
    second = result;
  }
  public T0 value
  {
    get
    {
      return this.first;
    }
  }
  public T1 result
  {
    get
    {
      return this.second;
    }
  }
  [System.Diagnostics.DebuggerHidden]
  public override bool Equals(object obj)
  {
    ValueResultPair<T0, T1> other = obj as ValueResultPair<T0, T1>;
    // Reference-equal pairs return true at once. Otherwise obj must be a non-null pair of the same
    // closed generic type with both components equal.
    if ((object)this == (object)other)
    {
      return true;
    }
    return other != null
      && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.first, other.first)
      && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.second, other.second);

  }
  [System.Diagnostics.DebuggerHidden]
  public override int GetHashCode()
  {
    int num = 1106726544;
    // Adds the first hash to a seed, multiplies by a constant, then adds the second hash.
    // Component order therefore matters: the pair (1, 2) usually hashes differently from (2, 1).
    num = (num + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295;
    return num + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.second);

  }
  [System.Diagnostics.DebuggerHidden]
  public override string ToString()
  {
    string format = StringResolver.Resolve(539507843);
    object[] values = new object[2];
    T0 firstValue = first;
    // A null component becomes a null entry, which string.Format renders as empty text.
    values[0] = (firstValue != null) ? firstValue.ToString() : null;
    T1 secondValue = second;
    values[1] = (secondValue != null) ? secondValue.ToString() : null;
    return string.Format(null, format, values);

  }
}
