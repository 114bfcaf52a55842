/*
 * Captures a view's location and display state as a flat set of get/set properties. These cover
 * identifiers, coordinate values of the DoubleTwo, DoubleThree and DoubleFour types, zoom,
 * selections, filters, measurements and map settings. No member is derived from another and
 * nothing is checked, so any combination may be set. Apart from ViewState, every field starts at
 * its type's default, which for the references, lists and nullable values is null.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewLocationState
    {
        #region Properties
        /// <summary>
        /// Set explicitly here to the value a parameterless construction of its type gives.
        /// </summary>
        private ViewStateEnum _viewState = new ViewStateEnum();
        public ViewStateEnum ViewState
        {
            get { return _viewState; }
            set { _viewState = value; }
        }


        /// <summary>
        /// Nullable, so null means no building is given, which is distinct from ID 0.
        /// </summary>
        private int? _buildingBaseID;
        public int? BuildingBaseID
        {
            get { return _buildingBaseID; }
            set { _buildingBaseID = value; }
        }

        /// <summary>
        /// The drawing is held both as a string external ID and as a nullable int ID. Nothing keeps
        /// the two in step, so either, both or neither may be set.
        /// </summary>
        private string _drawingExternalID;
        public string DrawingExternalID
        {
            get { return _drawingExternalID; }
            set { _drawingExternalID = value; }
        }

        private int? _drawingID;
        public int? DrawingID
        {
            get { return _drawingID; }
            set { _drawingID = value; }
        }

        private string _levelExternalID;
        public string LevelExternalID
        {
            get { return _levelExternalID; }
            set { _levelExternalID = value; }
        }

        /// <summary>
        /// View2 and View3 are independent fields; setting one does not clear or update the other.
        /// </summary>
        private DoubleTwo _view2;
        public DoubleTwo View2
        {
            get { return _view2; }
            set { _view2 = value; }
        }

        private DoubleThree _view3;
        public DoubleThree View3
        {
            get { return _view3; }
            set { _view3 = value; }
        }

        private DoubleThree _dir3;
        public DoubleThree Dir3
        {
            get { return _dir3; }
            set { _dir3 = value; }
        }

        private DoubleThree _click3;
        public DoubleThree Click3
        {
            get { return _click3; }
            set { _click3 = value; }
        }

        private DoubleTwo _latLon;
        public DoubleTwo LatLon
        {
            get { return _latLon; }
            set { _latLon = value; }
        }

        /// <summary>
        /// Nullable, so an absent zoom is null rather than 0.
        /// </summary>
        private double? _zoomLevel;
        public double? ZoomLevel
        {
            get { return _zoomLevel; }
            set { _zoomLevel = value; }
        }

        /// <summary>
        /// Null until assigned. The list is not a set, so it may contain duplicate IDs.
        /// </summary>
        private List<string> _selectedElementUniqueIds;
        public List<string> SelectedElementUniqueIDs
        {
            get { return _selectedElementUniqueIds; }
            set { _selectedElementUniqueIds = value; }
        }

        private List<string> _peelData;
        public List<string> PeelData
        {
            get { return _peelData; }
            set { _peelData = value; }
        }

        /// <summary>
        /// A flat list of doubles; this class enforces no fixed length.
        /// </summary>
        private List<double> _clippingData;
        public List<double> ClippingData
        {
            get { return _clippingData; }
            set { _clippingData = value; }
        }

        private long? _captureItemID;
        public long? CaptureItemID
        {
            get { return _captureItemID; }
            set { _captureItemID = value; }
        }

        private string _filterDescriptor;
        public string FilterDescriptor
        {
            get { return _filterDescriptor; }
            set { _filterDescriptor = value; }
        }

        private List<int> _workPackageFilterIDs;
        public List<int> WorkPackageFilterIDs
        {
            get { return _workPackageFilterIDs; }
            set { _workPackageFilterIDs = value; }
        }

        private DoubleFour _measurePlane;
        public DoubleFour MeasurePlane
        {
            get { return _measurePlane; }
            set { _measurePlane = value; }
        }

        /// <summary>
        /// Stored as a single string; this class does not parse or validate its contents.
        /// </summary>
        private string _measurements;
        public string Measurements
        {
            get { return _measurements; }
            set { _measurements = value; }
        }

        private string _viewPortExternalID;
        public string ViewPortExternalID
        {
            get { return _viewPortExternalID; }
            set { _viewPortExternalID = value; }
        }

        /// <summary>
        /// Its name starts with a lower-case letter, unlike its neighbours, so any code that
        /// matches members by name must use it exactly as written.
        /// </summary>
        private List<KeyValueSharedIntString> _pointCloudViewCaptureGroupIDs;
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs
        {
            get { return _pointCloudViewCaptureGroupIDs; }
            set { _pointCloudViewCaptureGroupIDs = value; }
        }

        private long? _activeCustomMapProviderID;
        public long? ActiveCustomMapProviderID
        {
            get { return _activeCustomMapProviderID; }
            set { _activeCustomMapProviderID = value; }
        }

        /// <summary>
        /// Stored as a nullable int rather than an enum, so any integer is accepted.
        /// </summary>
        private int? _activeMapProviderType;
        public int? ActiveMapProviderType
        {
            get { return _activeMapProviderType; }
            set { _activeMapProviderType = value; }
        }

        private string _mapOverlayState;
        public string MapOverlayState
        {
            get { return _mapOverlayState; }
            set { _mapOverlayState = value; }
        }
        #endregion
    }
}
