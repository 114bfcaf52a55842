/*
 * Holds a snapshot of view location and display settings as settable properties with no logic. It
 * covers a view state, building, drawing and level identifiers, 2D and 3D coordinates, a zoom
 * level, selected element IDs, filter and clipping data, measurements and map provider settings.
 * No property has an initializer, so every list, string and nullable value starts null.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class ViewLocationState
    {
        public ViewState ViewState { get; set; }

        /// <summary>
        /// Nullable, so a missing building base can be told apart from an id of zero; the other
        /// nullable ids and ZoomLevel work the same way.
        /// </summary>
        public int? BuildingBaseId { get; set; }

        public string DrawingExternalId { get; set; }

        public int? DrawingId { get; set; }

        public string LevelExternalId { get; set; }

        public Coord2D_Doubles View2 { get; set; }

        public Coord3D_Doubles View3 { get; set; }

        public Coord3D_Doubles Dir3 { get; set; }

        public Coord3D_Doubles Click3 { get; set; }

        public Coord2D_Doubles LatLon { get; set; }
        public double? ZoomLevel { get; set; }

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
}
