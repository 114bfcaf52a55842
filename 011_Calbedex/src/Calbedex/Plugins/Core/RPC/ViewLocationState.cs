using CdeRestAPI.V1;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Saved view position, so a 2D or 3D view and its map state can be restored.
    /// </summary>
    public class ViewLocationState
    {
        public ViewStateEnum ViewState { get; set; }
        public int? BuildingBaseID { get; set; }
        public string DrawingExternalID { get; set; }
        public int? DrawingID { get; set; }
        public string LevelExternalID { get; set; }
        /// <summary>
        /// View2 holds the 2D position; View3, Dir3 and Click3 hold the 3D camera position, its
        /// direction and a picked point.
        /// </summary>
        public DoubleTwo View2 { get; set; }
        public DoubleThree View3 { get; set; }
        public DoubleThree Dir3 { get; set; }
        public DoubleThree Click3 { get; set; }
        /// <summary>
        /// Nullable and reference members stay null when they were not part of the saved state, so
        /// a restore should apply only the values that are present.
        /// </summary>
        public DoubleTwo LatLon { get; set; }
        public double? ZoomLevel { get; set; }
        /// <summary>
        /// Selected elements are kept by unique ID strings, not by numeric IDs.
        /// </summary>
        public List<string> SelectedElementUniqueIDs { get; set; }
        public List<string> PeelData { get; set; }
        public List<double> ClippingData { get; set; }

        /// <summary>
        /// Specifies a capture item the user is working on
        /// </summary>
        public int? CaptureItemID { get; set; }

        /// <summary>
        /// Specifies a filter selected when current position is saved
        /// </summary>
        public string FilterDescriptor { get; set; }

        /// <summary>
        /// Specifies WorkPackage filtering performed when current position is saved
        /// </summary>
        public List<int> WorkPackageFilterIDs { get; set; }

        /// <summary>
        /// Specifies a plane used for measurements
        /// </summary>
        public DoubleFour MeasurePlane { get; set; }

        /// <summary>
        /// Specifies measure state in View
        /// </summary>
        public string Measurements { get; set; }

        /// <summary>
        /// Specifies the viewport External ID used.
        /// </summary>
        public string ViewPortExternalID { get; set; }

        /// <summary>
        /// Specifies any pointcloud view capture group IDs
        /// </summary>
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }
        /// <summary>
        /// Active Custom MapProviderID
        /// </summary>
        public int? ActiveCustomMapProviderID { get; set; }
        /// <summary>
        /// Active MapProvider Type
        /// </summary>
        public int? ActiveMapProviderType { get; set; }
        /// <summary>
        /// MapOverlayState
        /// </summary>
        public string MapOverlayState { get; set; }
    }
}
