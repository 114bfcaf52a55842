using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Serialized version of the View's location, so we can put the user back where they were.
    /// </summary>
    public class ViewLocationState
    {
         private ViewStateEnum _viewState;
         /// <summary>
         /// Each ID here is nullable so that a restore can skip any part that was never captured. A
         /// null must mean "leave as is", not ID 0.
         /// </summary>
         private int? _buildingBaseID;
         private string _drawingExternalID;
         private int? _drawingID;
         private string _levelExternalID;
         /// <summary>
         /// These class-typed positions stay null when not captured. A restore must check each one
         /// before reading its components.
         /// </summary>
         private DoubleTwo _view2;
         private DoubleThree _view3;
         private DoubleThree _dir3;
         private DoubleThree _click3;
         private DoubleTwo _latLon;
         /// <summary>
         /// A null zoom keeps "not recorded" apart from a zoom of 0.
         /// </summary>
         private double? _zoomLevel;
         private List<string> _selectedElementUniqueIDs;
         private List<string> _peelData;
         /// <summary>
         /// These are raw values with no length rule enforced here. Reader and writer must agree on
         /// how many values there are and what order they come in.
         /// </summary>
         private List<double> _clippingData;
         private long? _captureItemID;
         private string _filterDescriptor;
         private List<int> _workPackageFilterIDs;
         private DoubleFour _measurePlane;
         /// <summary>
         /// This is stored as one opaque string. Its format is set by whatever produces it, and
         /// this class never parses it.
         /// </summary>
         private string _measurements;
         private string _viewPortExternalID;
         /// <summary>
         /// The list of pairs can hold repeated keys, since nothing here enforces that each key is
         /// unique.
         /// </summary>
         private List<KeyValueSharedIntString> _pointCloudViewCaptureGroupIDs;
         /// <summary>
         /// This is nullable so that "no custom provider active" is stored as null. It is kept
         /// separately from ActiveMapProviderType.
         /// </summary>
         private long? _activeCustomMapProviderID;
         /// <summary>
         /// This is kept as a raw int, not an enum, so any value passes through unchanged,
         /// including ones the reader may not know.
         /// </summary>
         private int? _activeMapProviderType;
         private string _mapOverlayState;

         public ViewStateEnum ViewState
         {
             get => _viewState;
             set => _viewState = value;
         }

         /// <summary>
         /// Denotes the Building BaseID.
         /// </summary>
         /// <value>
         /// The Building BaseID.
         /// </value>
         public int? BuildingBaseID
         {
             get => _buildingBaseID;
             set => _buildingBaseID = value;
         }

         /// <summary>
         /// Gets or sets the drawing external ID.
         /// </summary>
         /// <value>
         /// The drawing external ID.
         /// </value>
         public string DrawingExternalID
         {
             get => _drawingExternalID;
             set => _drawingExternalID = value;
         }

         /// <summary>
         /// Gets or sets the drawing ID.
         /// </summary>
         /// <value>
         /// The drawing ID.
         /// </value>
         public int? DrawingID
         {
             get => _drawingID;
             set => _drawingID = value;
         }

         /// <summary>
         /// Gets or sets the level external ID.
         /// </summary>
         /// <value>
         /// The level external ID.
         /// </value>
         public string LevelExternalID
         {
             get => _levelExternalID;
             set => _levelExternalID = value;
         }

         /// <summary>
         /// center of the View, 2D.
         /// </summary>
         /// <value>
         /// The view2.
         /// </value>
         public DoubleTwo View2
         {
             get => _view2;
             set => _view2 = value;
         }

         /// <summary>
         /// center of the View, 3D.
         /// </summary>
         /// <value>
         /// The view3.
         /// </value>
         public DoubleThree View3
         {
             get => _view3;
             set => _view3 = value;
         }

         /// <summary>
         /// normal vector for perspective cameras.
         /// </summary>
         /// <value>
         /// The normlal vector
         /// </value>
         public DoubleThree Dir3
         {
             get => _dir3;
             set => _dir3 = value;
         }

         /// <summary>
         /// The viewerport coordinates in world XYZ.
         /// </summary>
         /// <value>
         /// The click3.
         /// </value>
         public DoubleThree Click3
         {
             get => _click3;
             set => _click3 = value;
         }

         /// <summary>
         /// The map center.
         /// </summary>
         /// <value>
         /// The latitude longitude.
         /// </value>
         public DoubleTwo LatLon
         {
             get => _latLon;
             set => _latLon = value;
         }

         /// <summary>
         /// Gets or sets the zoom level.
         /// </summary>
         /// <value>
         /// The zoom level.
         /// </value>
         public double? ZoomLevel
         {
             get => _zoomLevel;
             set => _zoomLevel = value;
         }

         /// <summary>
         /// A list of the 3D elements currently selected
         /// </summary>
         /// <value>
         /// List of GUIDs in string form
         /// </value>
         public List<string> SelectedElementUniqueIDs
         {
             get => _selectedElementUniqueIDs;
             set => _selectedElementUniqueIDs = value;
         }

         public List<string> PeelData
         {
             get => _peelData;
             set => _peelData = value;
         }

         public List<double> ClippingData
         {
             get => _clippingData;
             set => _clippingData = value;
         }

         public long? CaptureItemID
         {
             get => _captureItemID;
             set => _captureItemID = value;
         }

         public string FilterDescriptor
         {
             get => _filterDescriptor;
             set => _filterDescriptor = value;
         }

         public List<int> WorkPackageFilterIDs
         {
             get => _workPackageFilterIDs;
             set => _workPackageFilterIDs = value;
         }

         /// <summary>
         /// The plane and normal used for measurements
         /// </summary>
         /// <value>
         /// The measure plane.
         /// </value>
         public DoubleFour MeasurePlane
         {
             get => _measurePlane;
             set => _measurePlane = value;
         }

         public string Measurements
         {
             get => _measurements;
             set => _measurements = value;
         }

         /// <summary>
         /// The Viewport ExternalID, in case we want to save that 3D camera.
         /// </summary>
         /// <value>
         /// The view port external ID.
         /// </value>
         public string ViewPortExternalID
         {
             get => _viewPortExternalID;
             set => _viewPortExternalID = value;
         }

         /// <summary>
         /// Gets or sets the point cloud view capture group ids.
         /// </summary>
         /// <value>
         /// The point cloud view capture group ids.
         /// </value>
         public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs
         {
             get => _pointCloudViewCaptureGroupIDs;
             set => _pointCloudViewCaptureGroupIDs = value;
         }
         /// <summary>
         /// Gets or sets the active custom map provider ID.
         /// </summary>
         /// <value>
         /// The active custom map provider ID.
         /// </value>
         public long? ActiveCustomMapProviderID
         {
             get => _activeCustomMapProviderID;
             set => _activeCustomMapProviderID = value;
         }
         /// <summary>
         /// Gets or sets the type of the active map provider.
         /// </summary>
         /// <value>
         /// The type of the active map provider.
         /// </value>
         public int? ActiveMapProviderType
         {
             get => _activeMapProviderType;
             set => _activeMapProviderType = value;
         }

         public string MapOverlayState
         {
             get => _mapOverlayState;
             set => _mapOverlayState = value;
         }
    }
}
