/*
 * Holds a snapshot of a viewer's location and display settings as settable properties with no
 * behavior: camera and click points, map position and zoom, selections, peel and clipping data,
 * filters, measurements and map overlay state. No property has an initializer, so every reference
 * or nullable property stays null until a caller assigns it.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

internal class ViewLocationState
{
    public BaseViewState ViewState { get; set; }
    /// <summary>
    /// Nullable, so an unset id stays null instead of reading as zero.
    /// </summary>
    public int? BuildingBaseId { get; set; }
    public string DrawingExternalId { get; set; }
    public int? DrawingId { get; set; }
    public string LevelExternalId { get; set; }
    public Point2D View2 { get; set; }
    public Point3D View3 { get; set; }
    public Point3D Dir3 { get; set; }
    public Point3D Click3 { get; set; }
    public Point2D LatLon { get; set; }
    public double? ZoomLevel { get; set; }
    /// <summary>
    /// The list properties start as null, not empty, so readers must check before they enumerate.
    /// </summary>
    public List<string> SelectedElementUniqueIDs { get; set; }
    public List<string> PeelData { get; set; }
    public List<double> ClippingData { get; set; }
    public EntityId? CaptureItemId { get; set; }
    public string FilterDescriptor { get; set; }
    public List<int> WorkPackageFilterIDs { get; set; }
    public MeasurePlane MeasurePlane { get; set; }
    public string Measurements { get; set; }
    public string ViewPortExternalId { get; set; }
    public List<KeyValueIntString> PointCloudViewCaptureGroupIds { get; set; }
    public EntityId? ActiveCustomMapProviderId { get; set; }
    public int? ActiveMapProviderType { get; set; }
    public string MapOverlayState { get; set; }
}
