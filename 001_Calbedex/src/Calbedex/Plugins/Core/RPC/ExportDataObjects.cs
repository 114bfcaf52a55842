using System;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Information about drawing fragments
    /// </summary>
    public class FragmentInfo
    {
        public string FileID { get; set; }
        /// <summary>
        /// Raw file content sent with the fragment. Its size follows the whole file, since nothing
        /// here limits it.
        /// </summary>
        public byte[] FileData { get; set; }
        public string GeometrySelection { get; set; }
        public string BoundingVolume { get; set; }
        public int RoomCount { get; set; }
        public int PolygonCount { get; set; }
        public bool IsMainFile { get; set; }
        /// <summary>
        /// Optional, unlike PolygonCount, so it stays 0 when not supplied.
        /// </summary>
        [DataMember(IsRequired = false)] public int GrossPolygonCount { get; set; }
        [DataMember(IsRequired = false)] public string PayloadGuid { get; set; }
        /// <summary>
        /// Optional. It stays null for fragments that carry no 2D drawing.
        /// </summary>
        [DataMember(IsRequired = false)] public DrawingInfo Drawing { get; set; }
    }

    /// <summary>
    /// Information about 2D drawings
    /// </summary>
    public class DrawingInfo
    {
        public string ExternalID { get; set; }
        public string LevelExternalID { get; set; }
        public string Name { get; set; }
        public string DrawingNumber { get; set; }
        public bool Mapped { get; set; }
        /// <summary>
        /// Nullable, so a missing elevation is kept apart from an elevation of 0.
        /// </summary>
        public double? OriginalElevation { get; set; }
        /// <summary>
        /// Origin with UVec and VVec places the drawing in 3D. The drawing's two in-plane axes
        /// start at Origin.
        /// </summary>
        public DrawingInfoVec3 Origin { get; set; }
        public DrawingInfoVec3 UVec { get; set; }
        public DrawingInfoVec3 VVec { get; set; }
        public string Discipline { get; set; }
        public string SubDiscipline { get; set; }
        public DrawingTypeEnum Type { get; set; }
        /// <summary>
        /// Optional. It stays null when no scale is given.
        /// </summary>
        [DataMember(IsRequired = false)] public double? Scale { get; set; }
    }

    /// <summary>
    /// Vector with 3 coordinates
    /// </summary>
    public class DrawingInfoVec3
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>
    /// Container for drawing model data
    /// </summary>
    public class DrawingModelData
    {
        /// <summary>
        /// Container for building model export data
        /// </summary>
        public ViewBuildingModel BuildingModel { get; set; }

        /// <summary>
        /// Unique identifier of the Revit sheet or view. Format: {sheet|view} + GUID, e.g. sheet04f5del..., or view09fdl....
        /// </summary>
        public string FragmentExternalID { get; set; }
    }
}
