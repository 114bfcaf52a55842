/*
 * Identifies a building by ID and base ID, with its name, a cache path and an optional tag.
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
