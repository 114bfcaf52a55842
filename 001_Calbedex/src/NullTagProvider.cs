/*
 * An EquatableRecord whose key is one fixed resolved string and whose part list is always a new,
 * empty list.
 */
using System;
using System.Collections.Generic;

internal sealed class NullTagProvider : EquatableRecord
{
    public sealed override String GetKey()
    {
        return StringResolver.Resolve(539500609);
    }

    public sealed override IReadOnlyList<String> GetParts()
    {
        return new List<String>();
    }
}
