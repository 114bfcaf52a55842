/*
 * Converts a Metadata2 building into the client model, taking the ids from its major and minor
 * parts and the icon link from its label.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Building
    {
        public int BuildingId { get; set; }
        public int BuildingBaseId { get; set; }
        public string Name { get; set; }
        public string IconUrl { get; set; }

        public static PluginWeb_Building From(Metadata2 bimBuilding) =>
            new PluginWeb_Building
            {
                BuildingBaseId = bimBuilding.GetMinor(),
                BuildingId = bimBuilding.GetMajor(),
                Name = bimBuilding.Name,
                IconUrl = string.IsNullOrEmpty(bimBuilding.GetLabel())
                    ? string.Empty
                    : string.Concat(bimBuilding.GetLabel(), "?size=128")
            };
    }
}
