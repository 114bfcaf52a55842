/*
 * Holds one level's identifiers, name, elevation and 3D flag; the default drawing ID and user type
 * carry DataMember attributes marked as not required.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class LevelInfo
    {
        public string ExternalID { get; set; }
        public string Name { get; set; }
        public double Elevation { get; set; }
        public bool Has3D { get; set; }
        [DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID { get; set; }
        [DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType { get; set; }
    }
}
