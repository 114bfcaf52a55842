using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

/// <summary>
/// A dictionary that can be compared by its contents.
/// </summary>
sealed class ComparableDictionary<T0>
    : Dictionary<string, T0>
{
    #region Hashing
    /// <summary>
    /// Treats two dictionaries as equal when they have the same count and every key maps to an
    /// equal value.
    /// </summary>
    public sealed class DictionaryEqualityComparer
        : IEqualityComparer<ComparableDictionary<T0>>
    {
        #region Members
        /// <summary>
        /// Performs the equality comparison.
        /// </summary>
        public bool Equals(ComparableDictionary<T0> x, ComparableDictionary<T0> y)
        {
            // trivial
            if (x == null) { if (y == null) { return true; } }
            // Reached with one side null, or both null after the first check fell through without
            // returning.
            if (x == null || y == null) { return false; }
            // With equal counts, finding every key of x in y is enough to prove both key sets
            // match.
            if (x.Count != y.Count) { return false; }

            // compare
            return x.Keys.All((key) => 
            {
                T0 val;
                if (y.TryGetValue(key, out val))
                {
                    // Compared with the default equality comparer, which accepts null values.
                    return EqualityComparer<T0>.Default.Equals(x[key], val);
                }
                else
                {
                    return false;
                }
            });
        }
        /// <summary>
        /// Performs the hashing.
        /// </summary>
        public int GetHashCode(ComparableDictionary<T0> obj)
        {
            unchecked
            {
                // Keys are sorted first, so the hash does not depend on insertion order.
                int hash = 17;
                foreach (var key in obj.Keys
                    .OrderBy(k => k))
                {
                    // Lower-casing the key only merges hash buckets, while Equals still compares
                    // keys exactly.
                    hash = hash * 31 + key.ToLowerInvariant().GetHashCode();
                    hash = hash * 31 + EqualityComparer<T0>.Default.GetHashCode(obj[key]);
                }

                // finalized hash
                return hash;
            }
        }
        #endregion
    }
    #endregion
}
