/*
 * Maps a facility-management building record into an RPC model by copying its id, name, location,
 * estate and address through From, while the linked BimBuilding is left null for callers to fill.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using Calbedex.Plugins.Core.RPC;

    internal class PluginWeb_FMBuilding
    {
        public int MasterId { get; set; }

        public BuildingModelId? BimBuildingBaseId { get; set; }

        public string Name { get; set; }

        public string Location { get; set; }

        public string Estate { get; set; }

        public string Address { get; set; }

        public PluginWeb_Building BimBuilding { get; set; }

        public static PluginWeb_FMBuilding From(FmBuildingInfo fmBuilding)
        {
            PluginWeb_FMBuilding result = new PluginWeb_FMBuilding();
            result.MasterId = fmBuilding.MasterId;
            // A missing source id becomes its type's default value, cast to BuildingModelId, so
            // this nullable property is never null after From.
            result.BimBuildingBaseId = (BuildingModelId)fmBuilding.BimBuildingBaseId.GetValueOrDefault();
            result.Name = fmBuilding.Name;
            result.Location = fmBuilding.Location;
            result.Estate = fmBuilding.Estate;
            result.Address = fmBuilding.Address;
            return result;
        }
    }
}
