using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Net.Http;
using System.Windows.Controls;
using System.Windows;
using Autodesk.Revit.DB;
namespace Calbedex.Plugins.Core.RPC
{
    public class BuildingModelSelection
    {
        /// <summary>
        /// Strings default to "" so a newly built object never holds null in them.
        /// </summary>
        public string BuildingModelExternalId { get; set; } = "";
        public bool ShowMsgBox { get; set; }
        public string DisplayMessage { get; set; } = "";
        public string Title { get; set; } = "";
    }
    public class BuildingStatus
    {
        public string Name { get; set; } = "";
        public BuildingStatusEnum Status { get; set; } = BuildingStatusEnum.NotInitialized;
        public string StatusDetail { get; set; } = "";
        /// <summary>
        /// Starts at -1 so an unassigned value can be told apart from an ID of 0.
        /// </summary>
        public int SiteRightsID { get; set; } = -1;
    }
    public class DrawingExportSettings
    {
        public ViewBuildingModel? BuildingModel { get; set; }
        public List<ViewFragment>? Sheets { get; set; }
        public List<ViewFragment>? Views { get; set; }
        [DataMember(IsRequired = false)]
        public List<ViewRoom>? Rooms { get; set; }
    }
    public class DrawingInfo
    {
        public string ExternalID { get; set; } = "";
        public string LevelExternalID { get; set; } = "";
        public string Name { get; set; } = "";
        public string DrawingNumber { get; set; } = "";
        public bool Mapped { get; set; } = false;
        public double? OriginalElevation { get; set; }
        public DrawingInfoVec3? Origin { get; set; }
        public DrawingInfoVec3? UVec { get; set; }
        public DrawingInfoVec3? VVec { get; set; }
        public string Discipline { get; set; } = "";
        public string SubDiscipline { get; set; } = "";
        public DrawingTypeEnum Type { get; set; }
        /// <summary>
        /// Null means no scale was given, which differs from a scale of 0.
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
    public class DrawingModelData
    {
        public ViewBuildingModel? BuildingModel { get; set; }
        public string FragmentExternalID { get; set; } = "";
    }
    /// <summary>
    /// Nothing here keeps each Min at or below its Max, so callers must keep that order.
    /// </summary>
    public class AppAABB
    {
        public double XMin { get; set; }
        public double XMax { get; set; }
        public double YMin { get; set; }
        public double YMax { get; set; }
        public double ZMin { get; set; }
        public double ZMax { get; set; }
    }
    public class ExportSettings
    {
        public int SelectedSiteID { get; set; }
        public int SelectedBuildingID { get; set; }
        public string SelectedBuildingName { get; set; } = "";
        public int SelectedModelID { get; set; }
        public string SelectedModelName { get; set; } = "";
        public string ModelConflictMessage { get; set; } = "";
    }
    public class FragmentInfo
    {
        public string FileID { get; set; } = "";
        /// <summary>
        /// Defaults to a one-byte array, not an empty one, so an unset fragment still reports a
        /// length of 1 and a zero-length check never matches it.
        /// </summary>
        public byte[] FileData { get; set; } = new byte[1];
        public string GeometrySelection { get; set; } = "";
        public string BoundingVolume { get; set; } = "";
        public int RoomCount { get; set; }
        public int PolygonCount { get; set; }
        public bool IsMainFile { get; set; }
        /// <summary>
        /// The three members below are optional; when a payload omits them they keep their declared
        /// defaults of 0, null and null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int GrossPolygonCount { get; set; }
        [DataMember(IsRequired = false)]
        public string? PayloadGuid { get; set; } = null;
        [DataMember(IsRequired = false)]
        public DrawingInfo? Drawing { get; set; } = null;
    }
}
