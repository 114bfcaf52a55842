/*
 * Gives each long key a sequential int id, starting at 1. The low 24 bits hold the id and the high
 * 8 bits are reserved for flags, which callers can keep or mask off.
 */
using System.Collections.Generic;
using System.Linq;

public class IdentifierIndex
{
    protected readonly Dictionary<long, int> entries = new Dictionary<long, int>();
    protected int nextId = 1;

    public virtual int EntryCount()
    {
        return entries.Count;
    }

    public virtual int GetMaxId()
    {
        // Enumerable.Max throws on an empty sequence, so this fails when no ids exist yet.
        return entries.Values.Max((int e) => e & 0xFFFFFF);
    }

    public virtual bool TryGetId(long e, out int o, bool keepFlags)
    {
        if (!entries.TryGetValue(e, out o))
        {
            return false;
        }

        if (!keepFlags)
        {
            o &= 16777215;
        }

        return true;
    }

    public virtual int GetOrAddId(long e, bool keepId)
    {
        if (!entries.ContainsKey(e))
        {
            int num = 0;
            // The flag byte is always 0 here. The counter wraps in the low 24 bits, so nextId
            // 16777216 is stored as 0.
            entries[e] = (nextId & 0xFFFFFF) | (num << 24);
            nextId++;
        }

        if (keepId)
        {
            return entries[e];
        }

        return entries[e] & 0xFFFFFF;
    }
}
