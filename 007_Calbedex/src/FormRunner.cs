/*
 * Adds a get-or-create lookup to Dictionary that builds a missing value once and keeps it.
 */
using System;
using System.Collections.Generic;
using System.Linq;



internal static class DictionaryExtensions
{
    public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary,
        TKey key, Func<TKey, TValue> valueFactory)
    {
        if (dictionary == null)
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372515276));
        if (valueFactory == null)
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372515257));

        TValue value;
        if (!dictionary.TryGetValue(key, out value))
        {
            // The factory runs only on a miss; if it throws, nothing is added.
            value = valueFactory(key);
            dictionary.Add(key, value);
        }

        return value;
    }
}
