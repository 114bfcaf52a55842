using System;
using System.Collections.Generic;

internal sealed class KeyValueEntry
{
    public string Key;
    public string Value;
}
