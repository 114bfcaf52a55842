/*
 * Describes one building as plain data: two integer IDs, a name, a cache path string and an
 * optional tag. Each value passes through its property unchanged.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewBuilding
    {
        /// <summary>
        /// BuildingID and BaseID are separate ints, and nothing here enforces any relation between
        /// them.
        /// </summary>
        private int buildingIDField;
        private int baseIDField;
        private string nameField;
        private string cachePathField;
        private string tagField;

        public int BuildingID
        {
            get
            {
                return this.buildingIDField;
            }
            set
            {
                this.buildingIDField = value;
            }
        }

        public int BaseID
        {
            get
            {
                return this.baseIDField;
            }
            set
            {
                this.baseIDField = value;
            }
        }

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public string CachePath
        {
            get
            {
                return this.cachePathField;
            }
            set
            {
                this.cachePathField = value;
            }
        }

        /// <summary>
        /// IsRequired = false lets a payload leave out the tag, which then stays null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Tag
        {
            get
            {
                return this.tagField;
            }
            set
            {
                this.tagField = value;
            }
        }
    }
}
