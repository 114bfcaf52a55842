/*
 * Base for plugin data items carrying a name and a Guid string; equality, ordering and hashing all
 * use Guid alone, so the name never matters.
 */
using System;

namespace Calbedex.Plugins.Core.Shared.Models
{
    public abstract class Plugin_AbstractData : IComparable, INamedItem
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// 用来标记数据
        /// </summary>
        public string Guid { get; set; }
        
        public override bool Equals(object obj)
        {
            // Any object that isn't a Plugin_AbstractData counts as a null Guid, so it equals an
            // item whose own Guid is null.
            string objGuid = obj is Plugin_AbstractData model ? model.Guid : null;
            return objGuid == Guid;
        }

        public int CompareTo(object obj)
        {
            var objGuid = obj is Plugin_AbstractData model ? model.Guid : null;
            // A null Guid sorts first; a non-matching obj compares as null.
            return string.Compare(Guid, objGuid);
        }

        public override int GetHashCode()
        {
            var hashCode = -1407724873;
            // Because ?? binds looser than +, a null Guid makes the whole sum null and the hash 0;
            // otherwise the multiply wraps on overflow in unchecked code.
            hashCode = hashCode * -1521134295 + Guid?.GetHashCode() ?? 0;
            return hashCode;
        }

        public override string ToString()
        {
            return Name + " -> " + Guid;
        }
    }
}
