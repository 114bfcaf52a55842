/*
 * Identity is by Guid alone: Equals, GetHashCode and CompareTo all read only Guid and ignore Name,
 * so two objects with the same Guid and different names count as equal.
 */
using System;

namespace Calbedex.Plugins.Core.Shared.Models
{
    /// <summary>
    /// An object containing a guid - for calbedex plugins, this is the Model-External-ID.
    /// </summary>
    public abstract class Plugin_AbstractData : IComparable
    {
        public string Name { get; set; }

        public string Guid { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Plugin_AbstractData;
            return other?.Guid == Guid;
        }

        /// <summary>
        /// string.Compare orders culture-sensitively, and a null Guid sorts before any non-null
        /// one.
        /// </summary>
        public int CompareTo(object obj) => string.Compare(Guid, (obj as Plugin_AbstractData)?.Guid);

        public override int GetHashCode()
        {
            var hashCode = -1407724873;
            // Only Guid is hashed, which keeps the hash consistent with Equals.
            hashCode = hashCode * -1521134295 + (Guid?.GetHashCode() ?? 0);

            return hashCode;
        }

        /// <summary>
        /// Joins Name and Guid with a separator text fetched from StringTable.
        /// </summary>
        public override string ToString() => Name + StringTable.Get(1859513531) + Guid;
    }
}
