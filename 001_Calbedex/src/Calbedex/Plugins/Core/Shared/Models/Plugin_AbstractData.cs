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
        /// A null Guid sorts first; a non-matching object compares against null.
        /// </summary>
        public int CompareTo(object obj)
            => string.Compare(Guid, (obj as Plugin_AbstractData)?.Guid);

        /// <summary>
        /// A null Guid hashes as 0, as Equals treats two null Guids as equal.
        /// </summary>
        public override int GetHashCode() => 1653244495 + (Guid?.GetHashCode() ?? 0);
        public override string ToString() => $"{Name} [{Guid}";
    }
}
