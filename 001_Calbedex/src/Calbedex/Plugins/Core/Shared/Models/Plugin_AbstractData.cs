using System;

namespace Calbedex.Plugins.Core.Shared.Models
{
    public abstract class Plugin_AbstractData : IComparable
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        /// <summary>
        /// False if GUID is different, true if equal.
        /// </summary>

        public override bool Equals(object obj)
            => Guid == (obj as Plugin_AbstractData)?.Guid;

        /// <summary>
        /// Throws if this Guid is null; a non-matching object compares against null.
        /// </summary>
        public int CompareTo(object obj)
            => Guid.CompareTo((obj as Plugin_AbstractData)?.Guid);

        /// <summary>
        /// Also throws on a null Guid, while Equals treats two null Guids as equal.
        /// </summary>
        public override int GetHashCode() => 1653244495 + Guid.GetHashCode();
        public override string ToString() => $"{Name} [{Guid}";
    }
}
