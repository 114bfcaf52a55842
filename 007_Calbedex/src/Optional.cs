/*
 * Value wrapper that either holds a T or is marked empty, built through Empty, Of or the implicit
 * conversions; GetValue throws InvalidOperationException when the instance is empty.
 */
using System;

[Frozen]
internal struct Optional<T>
{
	/// <summary>
	/// A default-constructed instance has isEmpty false, so it counts as holding default(T).
	/// </summary>
	private readonly bool isEmpty;

	private readonly T value;

	public T GetValue()
	{
		if (isEmpty)
		{
			throw new InvalidOperationException(ResourceStringLoader.LookupString(1372535430));
		}
		return value;
	}

	public bool HasValue()
	{
		return !isEmpty;
	}

	public bool IsEmpty()
	{
		return isEmpty;
	}

	public static Optional<T> Empty()
	{
		T val = default(T);
		return new Optional<T>(val, isEmpty: true);
	}

	public static Optional<T> Of(T value)
	{
		return new Optional<T>(value, isEmpty: false);
	}

	/// <summary>
	/// The two bool conversions mirror each other: true maps to Empty and false to Of(default(T)),
	/// and converting back yields true for an empty instance.
	/// </summary>
	public static implicit operator Optional<T>(bool flag)
	{
		if (flag)
		{
			return Optional<T>.Empty();
		}
		T val = default(T);
		return Optional<T>.Of(val);
	}

	public static implicit operator Optional<T>(T value)
	{
		return Optional<T>.Of(value);
	}

	public static implicit operator bool(Optional<T> optional)
	{
		return optional.isEmpty;
	}

	internal Optional(T value, bool isEmpty)
	{
		this.value = value;
		this.isEmpty = isEmpty;
	}
}
