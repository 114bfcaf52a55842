/*
 * Gives each long lookup key a sequential integer, starting at 1, the first time it is seen. The
 * index is stored in the low 24 bits with the top byte cleared. Reads return it either masked to
 * 24 bits or in full, depending on keepthick.
 */
using System.Collections.Generic;
using System.Linq;

public class MaskedCounter
{
    protected readonly Dictionary<long, int> entries = new Dictionary<long, int>();
    protected int nextIndex = 1;

    public virtual int EntryCount() 
        => entries.Count;

    public virtual int DictionaryMax() 
        => entries.Values.Max(c => c & 0x00FFFFFF);

    public virtual bool TryGetMasked(long lookup, out int result, bool keepthick)
    {
        if (!entries.TryGetValue(lookup, out result)) return false;
        if (!keepthick) result = result & 0x00FFFFFF;
        return true;
    }

    public virtual int GetOrAdd(long lookup, bool keepthick)
    {
        if (!entries.ContainsKey(lookup))
            entries[lookup] = ((nextIndex++) & 0x00FFFFFF) | ((0) << 24);
        if (keepthick) return entries[lookup];
        return entries[lookup] & 0x00FFFFFF;
    }
}
