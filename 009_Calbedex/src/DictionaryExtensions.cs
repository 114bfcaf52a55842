/*
 * Dictionary extension that returns a key's stored value, or builds one with the factory, stores
 * it and returns it.
 */
using System;
using System.Collections.Generic;

internal static class DictionaryExtensions
{
  public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> map, TKey key, Func<TKey, TValue> factory)
  {
    if (map == null)
    {
      throw new ArgumentNullException("map");
    }
    if (factory == null)
    {
      throw new ArgumentNullException("factory");
    }

    TValue value;

    // The factory runs only on a miss.
    if (!map.TryGetValue(key, out value))
    {
      value = factory(key);
      map.Add(key, value);
    }

    return value;
  }
}
