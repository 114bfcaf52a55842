/*
 * Copies a facilities-management building record into a plain model for the plugin's web RPC
 * layer; From builds it field by field from an FmBuildingInfo.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_FMBuilding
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
            PluginWeb_FMBuilding result = new PluginWeb_FMBuilding();

            result.MasterId = fmBuilding.MasterId;
            // A null source id becomes 0 before the cast, so the copy always holds a value here
            // even though the property is nullable. From leaves BimBuilding unset, so it stays
            // null.
            result.BimBuildingBaseId = (EntityId)(fmBuilding.BimBuildingBaseId ?? 0);
            result.Name = fmBuilding.Name;
            result.Location = fmBuilding.Location;
            result.Estate = fmBuilding.Estate;
            result.Address = fmBuilding.Address;

            return result;
        }


    }
}
