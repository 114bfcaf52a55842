/*
 * Holds one value of T and a tag list; GetTags returns the live list, so a caller's changes alter
 * the holder's tags.
 */
using System.Collections.Generic;

internal sealed class StateHolder<T>
{
    private T _value;

    private List<string> _tags = new List<string>();

    public T GetValue()
    {
        return _value;
    }

    public void SetValue(T value)
    {
        _value = value;
    }

    public List<string> GetTags()
    {
        return _tags;
    }

    public void SetTags(List<string> tags)
    {
        _tags = tags;
    }
}
