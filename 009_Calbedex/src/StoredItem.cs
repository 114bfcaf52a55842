/*
 * Mutable record of an Identifier with a key, a creation time and a length. Each setter only
 * assigns its field and each getter returns it as stored.
 */
using System;

internal sealed class StoredItem
{
    private Identifier _info;

    private string _key;

    private DateTime _created;

    private long _length;

    public Identifier GetInfo()
    {
        return _info;
    }

    public void SetInfo(Identifier info)
    {
        _info = info;
    }

    public string GetKey()
    {
        return _key;
    }

    public void SetKey(string key)
    {
        _key = key;
    }

    public DateTime GetCreated()
    {
        return _created;
    }

    public void SetCreated(DateTime created)
    {
        _created = created;
    }

    public long GetLength()
    {
        return _length;
    }

    public void SetLength(long length)
    {
        _length = length;
    }
}
