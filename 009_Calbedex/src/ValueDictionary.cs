/*
 * Compares string-keyed dictionaries by content: instances with the same keys mapped to equal
 * values are equal whatever their insertion order. Hashing matches that equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ValueDictionary<T0> : Dictionary<string, T0>
{
    public sealed class ValueDictionaryComparer : IEqualityComparer<ValueDictionary<T0>>
    {
        public bool Equals(ValueDictionary<T0> left, ValueDictionary<T0> right)
        {
            if (left == null && right == null)
            {
                return true;
            }

            if (left == null || right == null)
            {
                return false;
            }

            // With equal counts, finding every left key in right with an equal value also proves
            // that the key sets match.
            if (left.Count != right.Count)
            {
                return false;
            }

            // Values are compared with the default equality comparer, which accepts null values.
            return left.Keys.All(key => right.TryGetValue(key, out T0 value) && EqualityComparer<T0>.Default.Equals(left[key], value));
        }

        public int GetHashCode(ValueDictionary<T0> dictionary)
        {
            int hash = 17;
            // Sorting the keys makes the hash independent of insertion order, so {"b":1,"a":2} and
            // {"a":2,"b":1} hash alike. Lowercasing only merges hashes of keys that differ in
            // case, which equality keeps apart, so equal dictionaries still hash equally.
            foreach (string key in dictionary.Keys.OrderBy(key => key))
            {
                hash = hash * 31 + key.ToLowerInvariant().GetHashCode();
                hash = hash * 31 + EqualityComparer<T0>.Default.GetHashCode(dictionary[key]);
            }

            return hash;
        }
    }
}
