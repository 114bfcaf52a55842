/*
 * Describes one drawing and where it sits in the building: its level, number, discipline and type,
 * plus an origin and two direction vectors that place it in 3D space.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingInfo
    {
        public string ExternalID { get; set; }
        public string LevelExternalID { get; set; }
        public string Name { get; set; }
        public string DrawingNumber { get; set; }
        public bool Mapped { get; set; }
        /// <summary>
        /// Nullable, so a missing elevation stays distinct from an elevation of zero.
        /// </summary>
        public double? OriginalElevation { get; set; }
        public DrawingInfoVec3 Origin { get; set; }
        public DrawingInfoVec3 UVec { get; set; }
        public DrawingInfoVec3 VVec { get; set; }
        public string Discipline { get; set; }
        public string SubDiscipline { get; set; }
        public DrawingTypeEnum Type { get; set; }
        /// <summary>
        /// Scale is marked as not required and is null when absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? Scale { get; set; }
    }

    public class DrawingInfoVec3
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
