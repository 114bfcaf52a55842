using System;

[Compact]
internal struct Optional<T>
{
    private readonly bool flag;
    private readonly T value;

    /// <summary>
    /// Empty() stores true in flag and Of() stores false. IsEmpty and the bool conversion read that
    /// flag directly; HasValue is its reverse.
    /// </summary>
    internal Optional(T value, bool flag)
    {
        this.value = value;
        this.flag = flag;
    }

    public T GetValue()
    {
        if (flag)
        {
            throw new InvalidOperationException(StringResolver.Resolve(539592829));
        }
        return value;
    }

    public bool HasValue()
    {
        return !flag;
    }

    public bool IsEmpty()
    {
        return flag;
    }

    public static Optional<T> Empty()
    {
        return new Optional<T>(default(T), true);
    }

    public static Optional<T> Of(T value)
    {
        return new Optional<T>(value, false);
    }

    public static implicit operator Optional<T>(bool state)
    {
        if (state)
        {
            return Empty();
        }
        return Of(default(T));
    }

    public static implicit operator Optional<T>(T value)
    {
        return Of(value);
    }

    public static implicit operator bool(Optional<T> optional)
    {
        return optional.flag;
    }
}
