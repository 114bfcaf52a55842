namespace Calbedex.Plugins.Core.Shared.Models
{
    using System;

    /// <summary>
    /// The generic data that a plugin can have.
    /// </summary>
    public abstract class Plugin_AbstractData : IComparable, INamedItem
    {
        /// <summary>
        /// Gets or sets the name of the data.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the guid of the data.
        /// </summary>
        public string Guid { get; set; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // A non-Plugin_AbstractData argument becomes null here, so it compares equal to any
            // instance whose Guid is null.
            var data = obj as Plugin_AbstractData;

            var guid = data?.Guid;

            return guid == this.Guid;
        }

        /// <inheritdoc />
        public int CompareTo(object obj)
        {
            // A null Guid sorts before any non-null value.
            string guid = this.Guid;

            var data = obj as Plugin_AbstractData;

            var compareGuid = data?.Guid;

            return string.Compare(guid, compareGuid);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            int hashCode = -1407724873;

            // The null-coalescing binds to the whole sum, so a null Guid yields 0 rather than a
            // mixed seed; equal Guids still hash equally, matching Equals.
            hashCode = (hashCode * -1521134295) + this.Guid?.GetHashCode() ?? 0;

            return hashCode;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return this.Name + @" - " + this.Guid;
        }
    }
}
