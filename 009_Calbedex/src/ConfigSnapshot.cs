using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ConfigSnapshot
{
    private long firstStamp;
    private long secondStamp;
    private long count;
    private string label;
    private Dictionary<string, Identifier2?> entries;

    public long FirstStamp
    {
        get
        {
            return firstStamp;
        }
        set
        {
            firstStamp = value;
        }
    }

    public long SecondStamp
    {
        get
        {
            return secondStamp;
        }
        set
        {
            secondStamp = value;
        }
    }

    public long GetCount()
    {
        return count;
    }

    public void SetCount(long value)
    {
        count = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public Dictionary<string, Identifier2?> GetEntries()
    {
        return entries;
    }

    public void SetEntries(Dictionary<string, Identifier2?> value)
    {
        entries = value;
    }
}
