/*
 * Assigns each new long key a running index starting at 1, stored in the low 24 bits with the top
 * byte kept for flags, which callers can either receive or have masked away.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Hands out a running index for each key; the top byte of a stored value holds flags.
/// </summary>
public class KeyIndexMap
{
    private const int IndexMask = 0xFFFFFF;

    protected readonly Dictionary<long, int> FlagsByKey = new Dictionary<long, int>();

    protected int NextIndex = 1;

    public KeyIndexMap()
    {
    }

    public virtual int CountEntries()
    {
        return FlagsByKey.Count;
    }

    public virtual int MaxIndex()
    {
        // On an empty map, Enumerable.Max throws InvalidOperationException.
        return FlagsByKey.Values.Max(value => value & IndexMask);
    }

    public virtual bool TryGetIndex(long key, out int index, bool includeFlags)
    {
        if (!FlagsByKey.TryGetValue(key, out index))
        {
            return false;
        }

        if (!includeFlags)
        {
            index = index & IndexMask;
        }

        return true;
    }

    public virtual int GetOrAddIndex(long key, bool includeFlags)
    {
        if (!FlagsByKey.ContainsKey(key))
        {
            int flags = 0;
            int index = NextIndex;
            NextIndex = index + 1;
            // Flags are always 0 here, so the stored value equals the index; the first new key
            // gets 1, the second 2.
            FlagsByKey[key] = index & IndexMask | flags << 24;
        }

        if (includeFlags)
        {
            return FlagsByKey[key];
        }

        return FlagsByKey[key] & IndexMask;
    }
}
