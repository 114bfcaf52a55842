/*
 * An equality comparer that judges items by a projected key, using that key's Equals and
 * GetHashCode. A null key for the first argument throws.
 */
using System;
using System.Collections.Generic;

internal sealed class KeySelectorComparer<T> : EqualityComparer<T> {
	private readonly Func<T, object> keySelector;

	public KeySelectorComparer(Func<T, object> selector) {
		keySelector = selector;
	}

	public override bool Equals(T x, T y) {
		return keySelector(x).Equals(keySelector(y));
	}

	public override int GetHashCode(T obj) {
		return keySelector(obj).GetHashCode();
	}
}
