using System;
using System.Collections.Generic;

/// <summary>
/// Used to make user defined custom comprarers, i.e.
/// used in unique lists and similar
/// </summary>
internal sealed class DelegateEqualityComparer<T>(Func<T, object> keySelector) : EqualityComparer<T>
{
  /// <summary>
  /// Equality and hashing both use the selected key's own Equals and GetHashCode. A null key
  /// throws.
  /// </summary>
  private readonly Func<T, object> keySelector = keySelector;

  public override bool Equals(T x, T y)
  {
    return this.keySelector(x).Equals(this.keySelector(y));
  }

  public override int GetHashCode(T obj)
  {
    return this.keySelector(obj).GetHashCode();
  }
}
