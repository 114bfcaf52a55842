namespace Calbedex.Plugins.Core.Shared.Models
{
    /// <summary>
    ///     Represents an abstract data for a plugin.
    /// </summary>
    public abstract class Plugin_AbstractData : System.IComparable, IBaseSource
    {
        /// <summary>
        ///     Compares the guid of the current object to the guid of obj.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>A signed integer that indicates the relative order of the comparison.</returns>
        public int CompareTo(object obj) => string.Compare(this.Guid, (obj as Plugin_AbstractData)?.Guid);

        /// <summary>
        ///     Serves as the default hash function.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode() =>
            unchecked((-1407724873 * -1521134295 + this.Guid?.GetHashCode()).GetValueOrDefault());

        /// <summary>
        ///     Equalses the given obj.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>true if the objects are equal, false if they are not.</returns>
        public override bool Equals(object obj) =>
            (obj as Plugin_AbstractData)?.Guid == this.Guid;

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the guid.
        /// </summary>
        /// <value>The guid.</value>
        public string Guid { get; set; }

        /// <summary>
        ///     Converts to a string representation.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString() =>
            this.Name + ResourceStrings.GetString(-1597467504) +
            this.Guid;
    }
}
