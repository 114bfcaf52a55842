/*
 * Describes one building level: its external ID, name, elevation, whether it has 3D content, and
 * an optional default drawing and user type.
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
