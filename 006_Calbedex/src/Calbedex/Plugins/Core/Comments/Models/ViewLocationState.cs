/*
 * Plain property bag for the view at the moment a comment was captured: 2D and 3D positions, view
 * direction, click point, geographic coordinate, zoom, selection, peel and clipping data, filters,
 * measurements and map settings. It has no behavior. Every reference property, including each
 * list, starts as null and nullable values start unset, so readers must null-check.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// Represents the immersive state at the time a comment was captured.
    /// </summary>
    class ViewLocationState
    {
        public ViewStateData ViewState { get; set; }
        public EntityId? BuildingBaseId { get; set; }
        public string DrawingExternalId { get; set; }
        public EntityId? DrawingId { get; set; }
        public string LevelExternalId { get; set; }
        public Coordinate View2 { get; set; }
        public Point3D View3 { get; set; }
        public Point3D Dir3 { get; set; }
        public Point3D Click3 { get; set; }
        public Coordinate LatLon { get; set; }
        /// <summary>
        /// Nullable so that a missing zoom can be told apart from a zoom of zero.
        /// </summary>
        public double? ZoomLevel { get; set; }
        public List<string> SelectedElementUniqueIDs { get; set; }
        public List<string> PeelData { get; set; }
        public List<double> ClippingData { get; set; }
        public EntityId? CaptureItemId { get; set; }
        public string FilterDescriptor { get; set; }
        public List<int> WorkPackageFilterIDs { get; set; }
        public Plane MeasurePlane { get; set; }
        public string Measurements { get; set; }
        public string ViewPortExternalId { get; set; }
        public List<KeyValueIntString> PointCloudViewCaptureGroupIds { get; set; }
        public EntityId? ActiveCustomMapProviderId { get; set; }
        public long? ActiveMapProviderType { get; set; }
        public string MapOverlayState { get; set; }
    }
}
