/*
 * An immutable pair with value equality: Equals compares both members with the default equality
 * comparers, GetHashCode mixes their hashes, and ToString fills both into a format string from
 * StringTable.
 */
using System.Diagnostics;

internal sealed class Pair4<T0, T1>
{
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T1 second;

	[global::System.Diagnostics.DebuggerHidden]
	public Pair4(T0 first, T1 second)
	{
		this.first = first;
		this.second = second;
	}

	public T0 First()
	{
		return first;
	}

	public T1 Second()
	{
		return second;
	}

	[global::System.Diagnostics.DebuggerHidden]
	public override bool Equals(object e)
	{
		Pair4<T0, T1> other = e as Pair4<T0, T1>;
		if ((object)this == (object)other)
		{
			return true;
		}
		// The `as` cast gives null when e is null or is not this exact closed generic type, so
		// both cases count as unequal.
		if (other == null || !global::System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, other.first))
		{
			return false;
		}
		return global::System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, other.second);
	}

	[global::System.Diagnostics.DebuggerHidden]
	public override int GetHashCode()
	{
		unchecked
		{
			// Unchecked lets the products wrap instead of throwing. A constant seed is added to
			// the first member's hash, multiplied, and then the second hash is added. Null members
			// hash as zero through the default comparer.
			int hash = -1881495888 * -1521134295;
			hash = (hash + global::System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295;
			return hash + global::System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second);
		}
	}

	[global::System.Diagnostics.DebuggerHidden]
	public override string ToString()
	{
		string format = StringTable.kjf(1874120576);
		object[] args = new object[2];
		// A null member becomes a null argument, which string.Format writes as empty text.
		args[0] = first?.ToString();
		args[1] = second?.ToString();
		return string.Format(null, format, args);
	}
}
