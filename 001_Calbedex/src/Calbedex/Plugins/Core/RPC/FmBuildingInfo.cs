/*
 * Describes a building by location, estate, name and address strings, an integer MasterId and a
 * nullable BIM base id.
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
        public int? BimBuildingBaseId;
    }
}
