/*
 * Maps an FmBuildingInfo onto a building object through From, copying its identifiers and
 * descriptive strings.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_FMBuilding
    {
        public int MasterId { get; set; }
        public EntityId? BimBuildingBaseId { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string Estate { get; set; }
        public string Address { get; set; }
        public PluginWeb_Building BimBuilding { get; set; }

        public static PluginWeb_FMBuilding From(FmBuildingInfo fmBuilding)
        {
            // A null BimBuildingBaseId is turned into an EntityId built from 0, so the nullable id
            // is never null after From. BimBuilding is not assigned here and stays null.
            return new PluginWeb_FMBuilding
            {
                MasterId = fmBuilding.MasterId,
                BimBuildingBaseId = (EntityId)(fmBuilding.BimBuildingBaseId ?? 0),
                Name = fmBuilding.Name,
                Location = fmBuilding.Location,
                Estate = fmBuilding.Estate,
                Address = fmBuilding.Address,
            };
        }
    }
}
