using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Core.RPC
{
	/// <summary>
	/// Contains the view state of a plugin as it should be represented on the Field web application - arbitrary properties sent from the plugins delegate
	/// </summary>
    public class ViewLocationState
    {
        /// <summary>
        /// Each property is sent to the web page as it is set. Nullable members stay null when the
        /// delegate has nothing to report for them.
        /// </summary>
        public ViewStateEnum ViewState { get; set; }

		public int? BuildingBaseID { get; set; }

		public string DrawingExternalID { get; set; }

		public int? DrawingID { get; set; }

		public string LevelExternalID { get; set; }

		public DoubleTwo View2 { get; set; }

		public DoubleThree View3 { get; set; }

		public DoubleThree Dir3 { get; set; }

		public DoubleThree Click3 { get; set; }

		/// <summary>
		/// Lat-lon coordinate, 2D
		/// </summary>
		public DoubleTwo LatLon { get; set; }

		public double? ZoomLevel { get; set; }

		public List<string> SelectedElementUniqueIDs { get; set; }

		public List<string> PeelData { get; set; }

		public List<double> ClippingData { get; set; }

		/// <summary>
		/// Nullable, so an absent capture item can be told apart from a default id.
		/// </summary>
		public EntityId? CaptureItemID { get; set; }

		public string FilterDescriptor { get; set; }

		public List<int> WorkPackageFilterIDs { get; set; }

		public DoubleFour MeasurePlane { get; set; }

		public string Measurements { get; set; }

		public string ViewPortExternalID { get; set; }

		/// <summary>
		/// The lower-case name is kept as written. Renaming it may change the key the page reads.
		/// </summary>
		public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }

		public EntityId? ActiveCustomMapProviderID { get; set; }

		public int? ActiveMapProviderType { get; set; }

		public string MapOverlayState { get; set; }
	}
}
