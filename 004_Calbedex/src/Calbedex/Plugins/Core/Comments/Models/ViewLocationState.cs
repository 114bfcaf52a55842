using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// Snapshot of a captured view: 3D camera, 2D drawing position, geo-location, selection,
    /// filters and clipping, so the view can be restored later. Nullable ids and reference-typed
    /// members may be unset when the capture lacks that context.
    /// </summary>
    internal class ViewLocationState
    {
        #region Properties
        
        /// <summary>
        /// Capture ViewState, contains 3D view state 
        /// </summary>
        public ViewStateData ViewState { get; set; }
        
        /// <summary>
        /// Capture 3D Model BuildingBaseId
        /// </summary>
        public EntityId? BuildingBaseId { get; set; }

        /// <summary>
        /// Capture drawing ExternalID
        /// </summary>
        public string DrawingExternalId { get; set; }

        /// <summary>
        /// Capture drawing Id
        /// </summary>
        public EntityId? DrawingId { get; set; }
        
        /// <summary>
        /// Capture Level ExternalId
        /// </summary>
        public string LevelExternalId { get; set; }

        /// <summary>
        /// Capture 2D view position
        /// </summary>
        public Point2D3 View2 { get; set; }

        /// <summary>
        /// Capture 3D view position
        /// </summary>
        public Vector3 View3 { get; set; }
        
        /// <summary>
        /// Capture 3D view direction
        /// </summary>
        public Vector3 Dir3 { get; set; }

        /// <summary>
        /// Capture active click position in 3D
        /// </summary>
        public Vector3 Click3 { get; set; }

        /// <summary>
        /// Capture view geo-location 
        /// </summary>
        public Point2D3 LatLon { get; set; }

        /// <summary>
        /// Zoom level 
        /// </summary>
        public double? ZoomLevel { get; set; }

        /// <summary>
        /// IDs of the currently selected elements 
        /// </summary>
        public List<string> SelectedElementUniqueIDs { get; set; }

        /// <summary>
        /// Filter Data
        /// </summary>
        public List<string> PeelData { get; set; }

        /// <summary>
        /// Capture Clipping planes 
        /// </summary>
        public List<double> ClippingData { get; set; }

        #endregion Properties
        
        #region Client Extension Properties
        
        /// <summary>
        /// Capture item id
        /// </summary>
        public EntityId? CaptureItemId { get; set; }

        /// <summary>
        /// Capture the filter descriptor.
        /// </summary>
        public string FilterDescriptor { get; set; }
        
        /// <summary>
        /// Capture the IDs of Work Package filters.
        /// </summary>
        public List<int> WorkPackageFilterIDs { get; set; }

        /// <summary>
        /// Capture the measure plane.
        /// </summary>
        public MeasurePlane MeasurePlane { get; set; }

        /// <summary>
        /// The serialized measurements.
        /// </summary>
        public string Measurements { get; set; }

        /// <summary>
        /// Captured current viewport.
        /// </summary>
        public string ViewPortExternalId {get;set;}

        /// <summary>
        /// Capture the PointCloudViewCaptureGroup Ids.
        /// </summary>
        public List<KeyValueIntString> PointCloudViewCaptureGroupIds { get; set; }
        
        /// <summary>
        /// Set when a custom map provider was active at capture time; null otherwise.
        /// </summary>
        public EntityId? ActiveCustomMapProviderId { get; set; }
        /// <summary>
        /// Nullable so that "no map provider captured" can be told apart from a provider type of
        /// zero.
        /// </summary>
        public long? ActiveMapProviderType { get; set; }
        /// <summary>
        /// Map overlay state kept as an opaque string; this class does not interpret it.
        /// </summary>
        public string MapOverlayState { get; set; }
        #endregion Client Extension Properties
    }
}
