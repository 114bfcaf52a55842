/*
 * Builds a web-facing building entry from a dropdown entry, where the entry's level becomes
 * BuildingBaseId and its ordinal becomes BuildingId.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Building
    {
        public int BuildingId { get; set; }
        public int BuildingBaseId { get; set; }
        public string Name { get; set; }
        public string IconUrl { get; set; }

        public static PluginWeb_Building From(DropdownEntryModel bimBuilding)
        {
            var building = new PluginWeb_Building();
            building.BuildingBaseId = bimBuilding.GetLevel();
            building.BuildingId = bimBuilding.GetOrdinal();
            building.Name = bimBuilding.Name;

            // A null or empty description gives an empty IconUrl rather than the resolved suffix
            // on its own.
            building.IconUrl = !string.IsNullOrEmpty(bimBuilding.GetDescription())
                            ? bimBuilding.GetDescription() + StringResolver.ResolveString(-1736888625)
                            : string.Empty;
            return building;
        }
    }
}
