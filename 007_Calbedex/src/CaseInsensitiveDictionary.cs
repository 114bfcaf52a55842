/*
 * Defines value equality for CaseInsensitiveDictionary instances: two dictionaries match when they
 * hold the same number of entries and every key of one maps, in the other, to an equal value.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class CaseInsensitiveDictionary<T0> : Dictionary<string, T0> {
    public sealed class DictionaryEqualityComparer : IEqualityComparer<CaseInsensitiveDictionary<T0>> {
        public bool Equals(CaseInsensitiveDictionary<T0> left, CaseInsensitiveDictionary<T0> right) {
            if (left == null) {
                if (right == null) {
                    return true;
                }
            }
            if (left == null || right == null) {
                return false;
            }
            if (left.Count != right.Count) {
                return false;
            }
            // Values are compared with the default equality comparer, which accepts null values.
            return left.Keys.All((key) => right.TryGetValue(key, out T0 value) && EqualityComparer<T0>.Default.Equals(left[key], value));
        }
        public int GetHashCode(CaseInsensitiveDictionary<T0> dictionary) {
            int num = 17;
            // Keys are sorted and lowercased before hashing, so neither insertion order nor key
            // case changes the result; an empty dictionary hashes to 17.
            foreach (string item in dictionary.Keys.OrderBy((string key) => key)) {
                num = num * 31 + item.ToLowerInvariant().GetHashCode();
                num = num * 31 + EqualityComparer<T0>.Default.GetHashCode(dictionary[item]);
            }
            return num;
        }
    }
}
