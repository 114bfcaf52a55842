/*
 * Maps an FM building record into a plugin web model with its ids, name, location, estate and
 * address. The linked BIM building is not filled by the mapping and stays null until set
 * elsewhere.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FMBuilding
    {
        public int MasterId { get; set; }

        public int? BimBuildingBaseId { get; set; }

        public string Name { get; set; }

        public string Location { get; set; }

        public string Estate { get; set; }

        public string Address { get; set; }

        public PluginWeb_Building BIMBuilding { get; set; }

        public static PluginWeb_FMBuilding From(FmBuildingInfo fmBuilding)
        {
            PluginWeb_FMBuilding bld = new PluginWeb_FMBuilding
            {
                MasterId = fmBuilding.MasterId,
                BimBuildingBaseId = fmBuilding.BimBuildingBaseId.GetValueOrDefault(),
                Name = fmBuilding.Name,
                Location = fmBuilding.Location,
                Estate = fmBuilding.Estate,
                Address = fmBuilding.Address
            };
            return bld;
        }
    }
}
