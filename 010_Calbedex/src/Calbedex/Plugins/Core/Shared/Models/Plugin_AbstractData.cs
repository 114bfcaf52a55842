/*
 * Base for plugin data items whose identity is their Guid string: equality, ordering and hashing
 * use only Guid, and Name appears only in ToString.
 */
using System;

namespace Calbedex.Plugins.Core.Shared.Models
{
    public abstract class Plugin_AbstractData : IComparable, INamedGuidItem
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        public override bool Equals(object obj)
        {
            return obj is Plugin_AbstractData client && client.Guid == Guid;
        }

        public int CompareTo(object obj)
        {
            return string.Compare(Guid, (obj as Plugin_AbstractData)?.Guid);
        }

        public override int GetHashCode()
        {
            int hash = -1407724873;
            // The ?? applies to the whole sum, so a null Guid gives a hash of 0.
            hash = hash * -1521134295 + Guid?.GetHashCode() ?? 0;
            return hash;
        }

        public override string ToString()
        {
            return Name + " | " + Guid;
        }
    }
}
