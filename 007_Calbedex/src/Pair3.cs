/*
 * Immutable pair of two values that compares by value, so it can serve as a dictionary or set key.
 * Equality and hashing both use the default comparers of the two type parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

#nullable disable

internal sealed class Pair3<T0, T1>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T0 _first;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T1 _second;

  [DebuggerHidden]
  public Pair3(T0 first, T1 second)
  {
    this._first = first;
    this._second = second;
  }

  public T0 GetFirst() => this._first;

  public T1 GetSecond() => this._second;

  [DebuggerHidden]
  public override bool Equals(object obj)
  {
    // Same reference returns true at once. Otherwise obj must be the same closed Pair3 type and
    // both parts must be equal, and null parts compare as equal to null.
    if ((object) this == obj)
      return true;
    return obj is Pair3<T0, T1> other && EqualityComparer<T0>.Default.Equals(this._first, other._first) && EqualityComparer<T1>.Default.Equals(this._second, other._second);
  }

  [DebuggerHidden]
  public override int GetHashCode()
  {
    // Mixes both component hashes with a fixed multiplier. The unchecked constant product wraps on
    // overflow instead of failing, and the same two values always give the same hash.
    return (unchecked(-79424982 * -1521134295) + EqualityComparer<T0>.Default.GetHashCode(this._first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this._second);
  }

  [DebuggerHidden]
  public override string ToString()
  {
    // Passes null components as null, not as text, into a looked-up format string with two slots.
    return string.Format((IFormatProvider) null, ResourceStringLoader.LookupString(1372499053), new object[2]
    {
      this._first?.ToString(),
      this._second?.ToString()
    });
  }
}
