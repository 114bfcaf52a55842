/*
 * Describes a building by ID, base ID, name and cache path; Tag carries a DataMember attribute
 * marked as not required.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewBuilding
    {
        public int BuildingID { get; set; }
        public int BaseID { get; set; }
        public string Name { get; set; }
        public string CachePath { get; set; }

        [DataMember(IsRequired = false)]
        public string Tag { get; set; }
    }
}
