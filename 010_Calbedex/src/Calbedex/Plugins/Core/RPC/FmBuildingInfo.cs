/*
 * Building description fields; BimBuildingBaseId is nullable, so a building may have no BIM base
 * id.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class FmBuildingInfo
    {
        public string Location;
        public string Estate;
        public string Name;
        public string Address;
        public int MasterId;
        public long? BimBuildingBaseId;
    }
}
