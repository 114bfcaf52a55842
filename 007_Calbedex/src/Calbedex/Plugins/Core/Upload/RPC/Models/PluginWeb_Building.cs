/*
 * Maps a project record to a building entry with its two ids, its label and an icon URL.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Building
    {
        public EntityId BuildingId { get; set; }

        public EntityId BuildingBaseId { get; set; }

        public string Name { get; set; }

        public string IconUrl { get; set; }

        public static PluginWeb_Building From(ProjectRecordInfo bimBimBuilding)
        {
            // A null or empty tag gives an empty IconUrl; otherwise the resource suffix is
            // appended to the tag.
            return new PluginWeb_Building
            {
                BuildingBaseId = (EntityId)bimBimBuilding.GetCount(),
                BuildingId = (EntityId)bimBimBuilding.GetOrdinal(),
                Name = bimBimBuilding.GetLabel(),
                IconUrl = string.IsNullOrEmpty(bimBimBuilding.GetTag())
                    ? string.Empty
                    : $"{bimBimBuilding.GetTag()}{ResourceStringLoader.LookupString(1372573716)}"
            };
        }
    }
}
