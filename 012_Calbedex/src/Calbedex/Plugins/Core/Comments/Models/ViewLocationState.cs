namespace Calbedex.Plugins.Core.Comments.Models;

using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

/// <summary>
/// Plain data holder for a saved comment view; every member is a settable property with no
/// validation, so any of them may be null or empty, and the nullable ids stay null until assigned.
/// </summary>
internal class ViewLocationState
{
    /// <summary>
    /// View primary attributes 1.
    /// </summary>
    public ViewStateData ViewState { get; set; }

    /// <summary>
    /// Id of the current building.
    /// </summary>
    public EntityId? BuildingBaseId { get; set; }

    /// <summary>
    /// Drawing ExternalId of the active revit document. 
    /// </summary>
    public string DrawingExternalId { get; set; }

    /// <summary>
    /// Id of the current drawing.
    /// </summary>
    public EntityId? DrawingId { get; set; }

    /// <summary>
    /// External id of the current level.
    /// </summary>
    public string LevelExternalId { get; set; }

    /// <summary>
    /// View primary attributes 2.
    /// </summary>
    public GeoPoint View2 { get; set; }

    /// <summary>
    /// View primary attributes 3.
    /// </summary>
    public Point3D View3 { get; set; }

    /// <summary>
    /// View primary attributes 4.
    /// </summary>
    public Point3D Dir3 { get; set; }

    /// <summary>
    /// Point (x,y,z) the view was focused on.
    /// </summary>
    public Point3D Click3 { get; set; }

    /// <summary>
    /// Location (in Longitude/Latitude coordinates) the view was focused on.
    /// </summary>
    public GeoPoint LatLon { get; set; }

    /// <summary>
    /// View attributes.
    /// </summary>
    public double? ZoomLevel { get; set; }

    /// <summary>
    /// Returns a list of IDs of highlighted model elements.
    /// </summary>
    public List<string> SelectedElementUniqueIDs { get; set; }

    /// <summary>
    /// Model Cutaway data.
    /// </summary>
    public List<string> PeelData { get; set; }

    /// <summary>
    /// Model Clipping data.
    /// </summary>
    public List<double> ClippingData { get; set; }

    /// <summary>
    /// CameraCaptureItemId.
    /// </summary>
    public EntityId? CaptureItemId { get; set; }

    /// <summary>
    /// Current set of active element filters.
    /// </summary>
    public string FilterDescriptor { get; set; }

    /// <summary>
    /// List of WorkPackageIds to filter model on.
    /// </summary>
    public List<int> WorkPackageFilterIDs { get; set; }

    /// <summary>
    /// Origin and normal of the saved workplane. 
    /// </summary>
    public MeasurementPlane MeasurePlane { get; set; }

    /// <summary>
    /// List of Measure points used to draft on this current view.
    /// </summary>
    public string Measurements { get; set; }

    /// <summary>
    /// PointCloud camera view 
    /// </summary>
    public string ViewPortExternalId { get; set; }

    /// <summary>
    /// The list of the PointcloudPresetGroup enabled for the current view in a KeyValueIntString format.
    /// </summary>
    public List<KeyValueIntString> PointCloudViewCaptureGroupIds { get; set; }

    /// <summary>
    /// ActiveCustomMapProviderId
    /// </summary>
    public EntityId? ActiveCustomMapProviderId { get; set; }

    /// <summary>
    /// ActiveMapProviderType
    /// </summary>
    public long? ActiveMapProviderType { get; set; }

    /// <summary>
    /// Retrieves the list of geo map clipping state.
    /// </summary>
    public string MapOverlayState { get; set; }
}
