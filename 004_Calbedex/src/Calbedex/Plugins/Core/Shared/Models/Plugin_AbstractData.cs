/*
 * Gives plugin data a name and an identity string, and bases equality, ordering and hashing on
 * Guid alone, so two items with the same Guid and different names count as one item.
 */
using System;

namespace Calbedex.Plugins.Core.Shared.Models {
    /// <summary>
    ///		PluginData which holds a Name and GUID
    /// </summary>
    public abstract class Plugin_AbstractData : IComparable, INamedItem {

        public string Name { get; set; }
        public string Guid { get; set; }


        public override bool Equals(object obj) {
            var pluginData = obj as Plugin_AbstractData;
            var otherGuid = pluginData?.Guid ?? null;

            return otherGuid == Guid; // can be null == null
        }
        public int CompareTo(object obj) {
            // Ordinal comparison, so case matters, and a null Guid sorts before any non-null one.
            return string.Compare(Guid, (obj as Plugin_AbstractData)?.Guid, StringComparison.Ordinal);
        }
        public override int GetHashCode() {
            var hashcode = -1407724873;
            return unchecked(hashcode * -1521134295 + Guid?.GetHashCode() ?? 0);
        }
        public override string ToString() {
            return Name + " " + Guid;
        }
    }
}
