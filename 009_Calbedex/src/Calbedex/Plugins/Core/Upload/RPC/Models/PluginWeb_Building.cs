/*
 * Holds a building's ids, name and icon URL, filled from export options by From.
 */
using System.Text;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Building
    {
        private Identifier2 buildingId;

        private Identifier2 buildingBaseId;

        private string name;

        private string iconUrl;

        public Identifier2 BuildingId
        {
            get

            { return buildingId; }

            set

            { buildingId = value; }
        }

        public Identifier2 BuildingBaseId
        {
            get

            { return buildingBaseId; }

            set

            { buildingBaseId = value; }
        }

        public string Name
        {
            get

            { return name; }

            set

            { name = value; }
        }

        public string IconUrl
        {
            get

            { return iconUrl; }

            set

            { iconUrl = value; }
        }

        /// <summary>
        /// The end offset becomes BuildingBaseId and the start offset becomes BuildingId. IconUrl
        /// is empty when the author text is null or empty; otherwise it is the author text followed
        /// by a string-table suffix, so an author "a" gives "a" plus that suffix.
        /// </summary>
        public static PluginWeb_Building From(ExportOptions4 bimBimBuilding)
        {
            return new PluginWeb_Building
            {
                BuildingBaseId = (Identifier2)bimBimBuilding.GetEndOffset(),
                BuildingId = (Identifier2)bimBimBuilding.GetStartOffset(),
                Name = bimBimBuilding.GetFormat(),
                IconUrl = (string.IsNullOrEmpty(bimBimBuilding.GetAuthor()) ? string.Empty : (bimBimBuilding.GetAuthor() + StringTable.GetString(1874077221)))
            };
        }
    }
}
