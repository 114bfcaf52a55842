/*
 * Base data for plugin items that are identified by Guid. Equality, ordering and hashing all use
 * only the Guid, and Name appears only in the text form.
 */
using System;

namespace Calbedex.Plugins.Core.Shared.Models
{
    public abstract class Plugin_AbstractData : IComparable, INamedItem
    {
        public string Name { get; set; }
        public string Guid { get; set; }


        public override bool Equals(object obj)
        {
            return (obj as Plugin_AbstractData)?.Guid == Guid;
        }

        public int CompareTo(object obj)
        {
            return string.Compare(Guid, (obj as Plugin_AbstractData)?.Guid);
        }

        public override int GetHashCode()
        {
            var hashCode = -1407724873;
            // `??` binds looser than `+`, so when Guid is null the whole sum is null and the hash
            // becomes 0.
            hashCode = hashCode * -1521134295 + Guid?.GetHashCode() ?? 0;
            return hashCode;
        }

        public override string ToString()
        {
            return Name + "_" + Guid;
        }
    }
}
