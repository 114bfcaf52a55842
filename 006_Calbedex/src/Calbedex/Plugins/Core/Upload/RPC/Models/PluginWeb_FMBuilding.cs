/*
 * Describes a facility-management building for the RPC layer and builds one from an FmBuildingInfo
 * by copying its master id, base id, name, location, estate and address.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using Calbedex.Plugins.Core.RPC;

    internal class PluginWeb_FMBuilding
    {
        public int MasterId { get; set; }
        public EntityId? BimBuildingBaseId { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string Estate { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// From never sets this, so it is still null when From returns.
        /// </summary>
        public PluginWeb_Building BimBuilding { get; set; }

        public static PluginWeb_FMBuilding From(FmBuildingInfo fmBuilding)
        {
            var result = new PluginWeb_FMBuilding();
            result.MasterId = fmBuilding.MasterId;
            // A missing base id becomes the default value cast to EntityId, so after From this
            // property is never null.
            result.BimBuildingBaseId = (EntityId)fmBuilding.BimBuildingBaseId.GetValueOrDefault();
            result.Name = fmBuilding.Name;
            result.Location = fmBuilding.Location;
            result.Estate = fmBuilding.Estate;
            result.Address = fmBuilding.Address;
            return result;
        }
    }
}
