/*
 * Describes one building through two numeric IDs, a name, a cache path and an optional tag, each a
 * plain read/write property with no validation.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Runtime.Serialization;

    public class ViewBuilding
    {
        private int buildingID;
        private int baseID;
        private string name;
        /// <summary>
        /// A bare string; nothing here checks that the path exists or is well formed.
        /// </summary>
        private string cachePath;
        private string tag;

        public int BuildingID
        {
            get
            {
                return this.buildingID;
            }
            set
            {
                this.buildingID = value;
            }
        }

        public int BaseID
        {
            get
            {
                return this.baseID;
            }
            set
            {
                this.baseID = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string CachePath
        {
            get
            {
                return this.cachePath;
            }
            set
            {
                this.cachePath = value;
            }
        }

        /// <summary>
        /// Optional for data-contract serialization; null when not set, so readers should check
        /// before use.
        /// </summary>
        [DataMember(IsRequired=false)]
        public string Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }
    }
}
