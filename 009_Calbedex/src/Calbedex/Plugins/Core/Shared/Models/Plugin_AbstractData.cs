namespace Calbedex.Plugins.Core.Shared.Models
{
    using System;

    /// <summary>
    /// Represent the abstract data.
    /// </summary>
    public abstract class Plugin_AbstractData : IComparable, INamedItem
    {
        /// <summary>
        /// Gets or sets the <see cref="Name"/>.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Guid"/>.
        /// </summary>
        public string Guid { get; set; }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
#pragma warning disable CA1062 // Validate arguments of public methods
            // A null or non-matching type yields a null guid, so it equals this only when this
            // Guid is also null.
            string? guid = (obj as Plugin_AbstractData)?.Guid;
#pragma warning restore CA1062 // Validate arguments of public methods
            return guid == Guid;
        }

        /// <inheritdoc/>
        public int CompareTo(object? obj)
        {
            string? guid = (obj as Plugin_AbstractData)?.Guid;
            // A null or foreign argument compares as a null Guid, and a null Guid sorts first.
            return string.Compare(Guid, guid);
        }

        /// <inheritdoc/>
        public override int GetHashCode() => (unchecked(-1407724873 * -1521134295) + Guid?.GetHashCode()) ?? 0;

        /// <inheritdoc/>
        public override string ToString() => Name + " | " + Guid;
    }
}
