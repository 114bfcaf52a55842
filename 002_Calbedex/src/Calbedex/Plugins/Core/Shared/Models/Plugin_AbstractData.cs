using System;

namespace Calbedex.Plugins.Core.Shared.Models
{
    public abstract class Plugin_AbstractData : IComparable
    {
        public string Name { get; set; }
        public string Guid { get; set; }

        public override bool Equals(object obj)
        {
            // Two objects are equal when their Guid strings match, and the Name is ignored. A null
            // or different-typed obj equals this only when this Guid is also null.
            return (obj as Plugin_AbstractData)?.Guid == this.Guid;
        }

        public int CompareTo(object obj)
        {
            // A null Guid sorts first. A null or other-typed obj compares as a null Guid.
            return string.Compare(this.Guid, (obj as Plugin_AbstractData)?.Guid);
        }

        public override int GetHashCode()
        {
            // Uses only the Guid, which keeps it consistent with Equals.
            return unchecked(-1407724873 * -1521134295) + (this.Guid?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return this.Name + "|" + this.Guid;
        }
    }
}
