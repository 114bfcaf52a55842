/*
 * Plain property-bag types with no behaviour, exchanged over the RPC layer; they hold no shared
 * state and need no call order. They nest into one graph: DrawingExportSettings and
 * DrawingModelData point at a ViewBuildingModel from the ModelExportRPC namespace, and
 * FragmentInfo can carry a DrawingInfo, which places a drawing with an origin and two
 * DrawingInfoVec3 vectors.
 */
namespace Calbedex.Plugins.Core.RPC
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using Calbedex.Plugins.Core.ModelExportRPC;

  /// <summary>
  /// Axis-aligned box given as a minimum and maximum per axis; nothing here checks that each
  /// minimum is at or below its maximum.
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

  public class BuildingModelSelection
  {
    public string BuildingModelExternalId { get;set;}

    public bool ShowMsgBox { get;set;}

    public string DisplayMessage { get;set;}
    public string Title { get;set;}
  }

  public class BuildingStatus
  {
    public string Name { get;set;}
    public BuildingStatusEnum Status { get;set;}
    public string StatusDetail { get;set;}
    public int SiteRightsID { get;set;}
  }

  public class DrawingExportSettings
  {
    public ViewBuildingModel BuildingModel { get;set;}
    public List<ViewFragment> Sheets { get;set;}
    public List<ViewFragment> Views { get;set;}
    [DataMember(IsRequired=false)]
    public List<ViewRoom> Rooms { get;set;}
  }

  public class DrawingInfo {
    public string ExternalID {get;set;}
    public string LevelExternalID {get;set;}
    public string Name {get;set;}
    public string DrawingNumber {get;set;}
    public bool Mapped {get;set;}
    /// <summary>
    /// Nullable, so a missing elevation stays distinct from an elevation of zero.
    /// </summary>
    public double? OriginalElevation {get;set;}
    /// <summary>
    /// Origin, UVec and VVec are stored exactly as given, without normalising the vectors or
    /// checking that they are independent.
    /// </summary>
    public DrawingInfoVec3 Origin {get;set;}
    public DrawingInfoVec3 UVec {get;set;}
    public DrawingInfoVec3 VVec {get;set;}
    public string Discipline {get;set;}
    public string SubDiscipline {get;set;}
    public DrawingTypeEnum Type{get;set;}
    [DataMember(IsRequired=false)]
    public double? Scale{get;set;}
  }

  public class DrawingInfoVec3 {
    public double X {get;set;}
    public double Y {get;set;}
    public double Z {get;set;}
  }

  public class DrawingModelData
  {
    public ViewBuildingModel BuildingModel { get;set;}
    public string FragmentExternalID { get;set;}
  }

  public class ExportSettings
  {
    public int SelectedSiteID { get;set;}
    public int SelectedBuildingID { get;set;}
    public string SelectedBuildingName { get;set;}
    public int SelectedModelID { get;set;}
    public string SelectedModelName { get;set;}
    public string ModelConflictMessage { get;set;}
  }

  public class FragmentInfo
  {
    public string FileID { get;set;}
    /// <summary>
    /// The whole file is held in memory as one array, and a null array remains distinct from an
    /// empty one.
    /// </summary>
    public byte[] FileData { get;set;}
    public string GeometrySelection { get;set;}
    /// <summary>
    /// A string rather than an AppAABB, and no format for it is defined in these types.
    /// </summary>
    public string BoundingVolume { get;set;}
    public int RoomCount { get;set;}
    public int PolygonCount { get;set;}
    public bool IsMainFile { get;set;}
    /// <summary>
    /// Marked optional; when no value is set, the int property keeps its default of 0.
    /// </summary>
    [DataMember(IsRequired=false)]
    public int GrossPolygonCount { get;set;}
    [DataMember(IsRequired=false)]
    public string PayloadGuid { get; set; }
    [DataMember(IsRequired=false)]
    public DrawingInfo Drawing { get;set;}
  }
}
