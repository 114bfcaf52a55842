/*
 * Holds a saved location in a viewer as a mutable bag of properties: the view mode, building,
 * drawing, level and viewport identifiers, 2D and 3D points, zoom, selection, peel and clipping
 * lists, filters, measurements and map provider settings. No member has logic or a default. Every
 * field a caller does not set stays null, except ViewState, which falls back to its enum's
 * default.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class ViewLocationState
    {
        public ViewStateType ViewState { get; set; }

        /// <summary>
        /// The nullable value types here and below can be null, so code that reads them must handle
        /// an unset value.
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
        /// The list properties start out null rather than empty, so whoever fills the state must
        /// create each list.
        /// </summary>
        public List<string> SelectedElementUniqueIDs { get; set; }

        public List<string> PeelData { get; set; }

        public List<double> ClippingData { get; set; }

        public ItemId? CaptureItemId { get; set; }

        public string FilterDescriptor { get; set; }

        public List<int> WorkPackageFilterIDs { get; set; }

        public Plane MeasurePlane { get; set; }

        public string Measurements { get; set; }

        public string ViewPortExternalId { get; set; }

        public List<Shared.Models.KeyValueIntString> PointCloudViewCaptureGroupIds { get; set; }

        public ItemId? ActiveCustomMapProviderId { get; set; }

        public int? ActiveMapProviderType { get; set; }

        public string MapOverlayState { get; set; }
    }
}
