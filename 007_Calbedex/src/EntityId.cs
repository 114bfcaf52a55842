/*
 * Wraps a long identifier in a value type that converts implicitly to and from long, formats and
 * parses with the invariant culture, and compares and hashes by the wrapped number alone. Parse,
 * TryParse and ParseNullable share the same integer parsing. ParseNullable returns null for blank
 * input or one looked-up string and otherwise hands the text to Parse.
 */
using System;
using System.Globalization;

public struct EntityId : IEquatable<EntityId>, IComparable<EntityId>, IComparable
{
	private long value;

	public EntityId(long value)
	{
		this.value = value;
	}

	public static implicit operator EntityId(long e)
	{
		return new EntityId(e);
	}

	public static implicit operator long(EntityId e)
	{
		return e.value;
	}

	public override string ToString()
	{
		return this.value.ToString(CultureInfo.InvariantCulture);
	}

	public long GetValue()
	{
		return this.value;
	}

	public override bool Equals(object e)
	{
		if (e is EntityId)
		{
			return this.Equals((EntityId)e);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return this.value.GetHashCode();
	}

	public static bool TryParse(string input, out EntityId parsed)
	{
		long number;
		bool flag = long.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
		// On failure the out value is default(EntityId), which wraps 0, so callers must check the
		// returned flag rather than the value.
		parsed = (flag ? new EntityId(number) : default(EntityId));
		return flag;
	}

	public static EntityId Parse(string input)
	{
		long number;
		if (long.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
		{
			return new EntityId(number);
		}
		throw new ArgumentException(typeof(EntityId).Name + ResourceStringLoader.LookupString(1372474334) + input + ResourceStringLoader.LookupString(1372549109));
	}

	public static EntityId? ParseNullable(string input)
	{
		// Null, empty or whitespace input gives null; other text that is not an integer goes on to
		// Parse and throws ArgumentException.
		if (string.IsNullOrWhiteSpace(input) || input == ResourceStringLoader.LookupString(1372567509))
		{
			return null;
		}
		return new EntityId?(Parse(input));
	}

	public bool Equals(EntityId other)
	{
		return this.value == other.value;
	}

	public int CompareTo(EntityId other)
	{
		return ((long)this).CompareTo((long)other);
	}

	public int CompareTo(object obj)
	{
		if (obj == null)
		{
			// A null object sorts before every EntityId.
			return 1;
		}
		EntityId? other = obj as EntityId?;
		if (!other.HasValue)
		{
			throw new ArgumentException(ResourceStringLoader.LookupString(1372474276) + obj);
		}
		return ((long)this).CompareTo((long)other.Value);
	}
}
