using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// Holds state data for view's location. Most of the time
    /// this includes viewpoint's position and orientation related
    /// data. In some case location might mean a project or dataview id.
    /// This is how drawing and level are activated within Calbedex
    /// </summary>
    internal class ViewLocationState
    {
        /// <summary>
        /// ViewState starts as Viewpoint, so a new instance describes a camera position unless a
        /// caller picks another kind of location.
        /// </summary>
        public ViewLocation ViewState { get; set; } = ViewLocation.Viewpoint;

        public EntityId? BuildingBaseId { get; set; }

        public string DrawingExternalId { get; set; }

        public EntityId? DrawingId { get; set; }

        public string LevelExternalId { get; set; }

        /// <summary>
        /// The "2" and "3" suffixes separate 2D map points from 3D vectors; the names are the only
        /// hint to their meaning here.
        /// </summary>
        public GeoPoint View2 { get; set; }

        public Vector3D View3 { get; set; }

        public Vector3D Dir3 { get; set; }

        public Vector3D Click3 { get; set; }

        public GeoPoint LatLon { get; set; }

        public double? ZoomLevel { get; set; }

        public List<string> SelectedElementUniqueIDs { get; set; }

        public List<string> PeelData { get; set; }

        public List<double> ClippingData { get; set; }

        public EntityId? CaptureItemId { get; set; }

        public string FilterDescriptor { get; set; }

        public List<int> WorkPackageFilterIDs { get; set; }

        /// <summary>
        /// Data of where the measure plane of the measurer is.
        /// </summary>
        public MeasurementPlane MeasurePlane { get; set; }

        /// <summary>
        /// Serialized measurement data.
        /// </summary>
        public string Measurements { get; set; }

        /// <summary>
        /// External ID of viewPort for stakeout revisions
        /// </summary>
        public string ViewPortExternalId { get; set; }

        /// <summary>
        /// Initialized to an empty list, so callers can add to it without a null check. The other
        /// lists stay null until they are assigned.
        /// </summary>
        public List<KeyValueIntString> PointCloudViewCaptureGroupIds { get; set; } = new List<KeyValueIntString>();

        public EntityId? ActiveCustomMapProviderId { get; set; }

        public long? ActiveMapProviderType { get; set; }

        public string MapOverlayState { get; set; }
    }
}
