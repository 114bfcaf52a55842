/*
 * Wraps a value with a flag that says whether it was really set, and throws when an unset value is
 * read. Implicit conversion from T marks the value as set, while Create gives an unset, labelled
 * instance. Each flag read through ReadFlag, including reads that fail, also sets wasRead.
 */
using System;

public sealed class Tracked<T>
{
    public string Label;
    private bool hasValue;
    private bool wasRead;
    private readonly T value;

    /// <summary>
    /// Leaves the flag false and Label null, so GetValue throws until SetFlag(true) is called.
    /// </summary>
    public Tracked(T value)
    {
        this.value = value;
    }

    public Tracked(T value, bool hasValue, string label)
    {
        this.value = value;
        SetFlag(hasValue);
        Label = label;
    }

    public void SetFlag(bool flag)
    {
        hasValue = flag;
    }

    public bool ReadFlag()
    {
        wasRead = true;
        return hasValue;
    }

    public static Tracked<T> Create(string label)
    {
        return new Tracked<T>(default(T), false, label);
    }

    public static implicit operator Tracked<T>(T value)
    {
        Tracked<T> tracked = new Tracked<T>(value);
        tracked.SetFlag(true);
        return tracked;
    }

    public T GetValue()
    {
        if (!ReadFlag())
        {
            throw new InvalidOperationException(string.Format(ResourceStringLoader.LookupString(1372534085), typeof(T), Label));
        }
        return value;
    }

    /// <summary>
    /// Works like GetValue but names the given name in the error instead of Label.
    /// </summary>
    public T GetValueFor(string name)
    {
        if (!ReadFlag())
        {
            throw new InvalidOperationException(string.Format(ResourceStringLoader.LookupString(1372534004), typeof(T), name));
        }
        return value;
    }
}
