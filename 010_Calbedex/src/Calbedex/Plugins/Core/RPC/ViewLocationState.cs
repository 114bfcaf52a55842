/*
 * Captures the state of a view so it can be stored or passed on: the active view mode, the
 * building, drawing, level or viewport it refers to, camera and click positions, zoom, selection,
 * clipping and peel data, filters, measurements and map settings. Each member is a plain get/set
 * over a private field, with no checks and no link between members. Setting DrawingID, for
 * example, does not change DrawingExternalID, and the class enforces no combination of them. The
 * nullable, string and list members start null until set.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewLocationState
    {
        private ViewStateEnum _viewState;
        /// <summary>
        /// Numeric IDs are nullable, so a view that refers to no building or drawing keeps null
        /// here rather than 0.
        /// </summary>
        private int? _buildingBaseID;
        /// <summary>
        /// Drawings and levels can be named by an external string ID, and drawings also by
        /// DrawingID; both can be set at once, and nothing here chooses between them.
        /// </summary>
        private string _drawingExternalID;
        private int? _drawingID;
        private string _levelExternalID;
        /// <summary>
        /// The coordinate members use DoubleTwo, DoubleThree and DoubleFour as given; this class
        /// only stores them and does no geometry.
        /// </summary>
        private DoubleTwo _view2;
        private DoubleThree _view3;
        private DoubleThree _dir3;
        private DoubleThree _click3;
        private DoubleTwo _latLon;
        /// <summary>
        /// Nullable, so an unset zoom stays distinct from a zoom of 0.
        /// </summary>
        private double? _zoomLevel;
        /// <summary>
        /// List getters return the stored instance, so callers that modify a returned list change
        /// this state; no list is created by default.
        /// </summary>
        private List<string> _selectedElementUniqueIDs;
        private List<string> _peelData;
        /// <summary>
        /// Stored as a flat list of doubles with no length check, so the count and order of the
        /// values are up to the code that fills and reads it.
        /// </summary>
        private List<double> _clippingData;
        private long? _captureItemID;
        /// <summary>
        /// FilterDescriptor, Measurements and MapOverlayState are opaque strings here; this class
        /// neither parses nor validates their contents.
        /// </summary>
        private string _filterDescriptor;
        private List<int> _workPackageFilterIDs;
        private DoubleFour _measurePlane;
        private string _measurements;
        private string _viewPortExternalID;
        /// <summary>
        /// Kept as a list of KeyValueSharedIntString pairs rather than a dictionary, so duplicate
        /// keys are possible and each lookup scans the list.
        /// </summary>
        private List<KeyValueSharedIntString> _pointCloudViewCaptureGroupIDs;
        private long? _activeCustomMapProviderID;
        /// <summary>
        /// Held as a plain int? rather than an enum, so any integer is accepted.
        /// </summary>
        private int? _activeMapProviderType;
        private string _mapOverlayState;

        /// <summary>
        /// A non-nullable enum, so a new instance reports default(ViewStateEnum), the value 0, even
        /// before any view mode is chosen.
        /// </summary>
        public ViewStateEnum ViewState
        {
            get
            {
                return this._viewState;
            }
            set
            {
                this._viewState = value;
            }
        }

        public int? BuildingBaseID
        {
            get
            {
                return this._buildingBaseID;
            }
            set
            {
                this._buildingBaseID = value;
            }
        }

        public string DrawingExternalID
        {
            get
            {
                return this._drawingExternalID;
            }
            set
            {
                this._drawingExternalID = value;
            }
        }

        public int? DrawingID
        {
            get
            {
                return this._drawingID;
            }
            set
            {
                this._drawingID = value;
            }
        }

        public string LevelExternalID
        {
            get
            {
                return this._levelExternalID;
            }
            set
            {
                this._levelExternalID = value;
            }
        }

        public DoubleTwo View2
        {
            get
            {
                return this._view2;
            }
            set
            {
                this._view2 = value;
            }
        }

        public DoubleThree View3
        {
            get
            {
                return this._view3;
            }
            set
            {
                this._view3 = value;
            }
        }

        public DoubleThree Dir3
        {
            get
            {
                return this._dir3;
            }
            set
            {
                this._dir3 = value;
            }
        }

        public DoubleThree Click3
        {
            get
            {
                return this._click3;
            }
            set
            {
                this._click3 = value;
            }
        }

        public DoubleTwo LatLon
        {
            get
            {
                return this._latLon;
            }
            set
            {
                this._latLon = value;
            }
        }

        public double? ZoomLevel
        {
            get
            {
                return this._zoomLevel;
            }
            set
            {
                this._zoomLevel = value;
            }
        }

        public List<string> SelectedElementUniqueIDs
        {
            get
            {
                return this._selectedElementUniqueIDs;
            }
            set
            {
                this._selectedElementUniqueIDs = value;
            }
        }

        public List<string> PeelData
        {
            get
            {
                return this._peelData;
            }
            set
            {
                this._peelData = value;
            }
        }

        public List<double> ClippingData
        {
            get
            {
                return this._clippingData;
            }
            set
            {
                this._clippingData = value;
            }
        }

        public long? CaptureItemID
        {
            get
            {
                return this._captureItemID;
            }
            set
            {
                this._captureItemID = value;
            }
        }

        public string FilterDescriptor
        {
            get
            {
                return this._filterDescriptor;
            }
            set
            {
                this._filterDescriptor = value;
            }
        }

        public List<int> WorkPackageFilterIDs
        {
            get
            {
                return this._workPackageFilterIDs;
            }
            set
            {
                this._workPackageFilterIDs = value;
            }
        }

        public DoubleFour MeasurePlane
        {
            get
            {
                return this._measurePlane;
            }
            set
            {
                this._measurePlane = value;
            }
        }

        public string Measurements
        {
            get
            {
                return this._measurements;
            }
            set
            {
                this._measurements = value;
            }
        }

        public string ViewPortExternalID
        {
            get
            {
                return this._viewPortExternalID;
            }
            set
            {
                this._viewPortExternalID = value;
            }
        }

        /// <summary>
        /// Unlike the other members, this property name starts lowercase, so code that matches by
        /// name must use this spelling.
        /// </summary>
        public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs
        {
            get
            {
                return this._pointCloudViewCaptureGroupIDs;
            }
            set
            {
                this._pointCloudViewCaptureGroupIDs = value;
            }
        }

        public long? ActiveCustomMapProviderID
        {
            get
            {
                return this._activeCustomMapProviderID;
            }
            set
            {
                this._activeCustomMapProviderID = value;
            }
        }

        public int? ActiveMapProviderType
        {
            get
            {
                return this._activeMapProviderType;
            }
            set
            {
                this._activeMapProviderType = value;
            }
        }

        public string MapOverlayState
        {
            get
            {
                return this._mapOverlayState;
            }
            set
            {
                this._mapOverlayState = value;
            }
        }
    }
}
