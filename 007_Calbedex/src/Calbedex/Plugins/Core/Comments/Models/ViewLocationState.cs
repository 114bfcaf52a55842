/*
 * Holds the state of a view's location and display: identifiers of the building base, drawing,
 * level, viewport and capture item, 2D and 3D vectors, map coordinates and zoom, selection,
 * clipping and filter data, measurements and map overlay state. It has no behaviour: every member
 * is a get/set property, and the nullable identifiers and zoom let each be left unset.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ViewLocationState
    {
        public ViewStateModel ViewState { get; set; }
        public EntityId? BuildingBaseId { get; set; }
        public string DrawingExternalId { get; set; }
        public EntityId? DrawingId { get; set; }
        public string LevelExternalId { get; set; }
        public Vector2 View2 { get; set; }
        public Vector32 View3 { get; set; }
        public Vector32 Dir3 { get; set; }
        public Vector32 Click3 { get; set; }
        public Vector2 LatLon { get; set; }
        public double? ZoomLevel { get; set; }
        public List<string> SelectedElementUniqueIDs { get; set; }
        public List<string> PeelData { get; set; }
        public List<double> ClippingData { get; set; }
        public EntityId? CaptureItemId { get; set; }
        public string FilterDescriptor { get; set; }
        public List<int> WorkPackageFilterIDs { get; set; }
        public MeasurementPlane MeasurePlane { get; set; }
        public string Measurements { get; set; }
        public string ViewPortExternalId { get; set; }
        public List<KeyValueIntString> PointCloudViewCaptureGroupIds { get; set; }
        public EntityId? ActiveCustomMapProviderId { get; set; }
        public long? ActiveMapProviderType { get; set; }
        public string MapOverlayState { get; set; }
    }
}
