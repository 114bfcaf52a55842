/*
 * Turns a Building into a small web-facing record of its id, base id, name and icon URL. From does
 * all the copying, and the properties only store values.
 */
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using PelriDex.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Building
    {
        private EntityId buildingId;
        private EntityId buildingBaseId;
        private string name;
        private string iconUrl;

        public EntityId BuildingId
        {
            get => this.buildingId;
            set
            {
                this.buildingId = value;
            }
        }

        public EntityId BuildingBaseId
        {
            get => this.buildingBaseId;
            set
            {
                this.buildingBaseId = value;
            }
        }

        public string Name
        {
            get => this.name;
            set
            {
                this.name = value;
            }
        }

        public string IconUrl
        {
            get => this.iconUrl;
            set
            {
                this.iconUrl = value;
            }
        }

        public static PluginWeb_Building From(Building bimBimBuilding)
        {
            PluginWeb_Building pluginWeb_Building = new PluginWeb_Building();
            pluginWeb_Building.BuildingBaseId = (EntityId)bimBimBuilding.GetBaseId();
            pluginWeb_Building.BuildingId = (EntityId)bimBimBuilding.GetId();
            pluginWeb_Building.Name = bimBimBuilding.GetName();
            // A non-empty icon URL u becomes u + "?size=small", and a null or empty one becomes
            // the empty string. GetIconUrl is called twice, once for the test and once to build
            // the result.
            pluginWeb_Building.IconUrl = !string.IsNullOrEmpty(bimBimBuilding.GetIconUrl()) ? bimBimBuilding.GetIconUrl() + "?size=small" : string.Empty;
            return pluginWeb_Building;
        }
    }

}
