namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A setting that tells which project the plugin is bound to.
    /// </summary>
    public class PluginProjectSetting
    {
         /// <summary>
         /// Every field starts at its default and nothing here validates or initialises it.
         /// Reference fields stay null until assigned, nullable IDs stay null, bools are false, and
         /// enums hold their zero value.
         /// </summary>
         private string _projectName;
         /// <summary>
         /// A nullable ID lets "no project" stay apart from a real ID of 0. Callers should check
         /// HasValue rather than compare with 0.
         /// </summary>
         private long? _projectID;
         private int? _siteRightID;
         private int? _siteID;
         /// <summary>
         /// Both lists start null, not empty. Readers must treat a null list as "no rights" or "no
         /// application types" before they enumerate it.
         /// </summary>
         private List<CADModulesEnum> _cadRights;
         private List<ApplicationTypeEnum> _applicationType;
         private bool _isFavorited;
         private string _photoURL;
         private bool _isBlocked;
         private bool _mFARequired;
         private FieldLevelEnum _fieldLevel;
         private BoxLevelEnum _boxLevel;
         private bool _hasFolderAccess;

         /// <summary>
         /// Gets or sets the name of the project.
         /// </summary>
         /// <value>
         /// The name of the project.
         /// </value>
         public string ProjectName
         {
             get => _projectName;
             set => _projectName = value;
         }

         /// <summary>
         /// Gets or sets the ID of the project.
         /// </summary>
         /// <value>
         /// The ID of the project.
         /// </value>
         public long? ProjectID
         {
             get => _projectID;
             set => _projectID = value;
         }

         /// <summary>
         /// Gets or sets the SiteRight ID.
         /// </summary>
         /// <value>
         /// The SiteRight ID.
         /// </value>
         public int? SiteRightID
         {
             get => _siteRightID;
             set => _siteRightID = value;
         }

         /// <summary>
         /// Gets or sets the Site ID.
         /// </summary>
         /// <value>
         /// The Site ID.
         /// </value>
         public int? SiteID
         {
             get => _siteID;
             set => _siteID = value;
         }

         /// <summary>
         /// Gets or sets the CAD rights.
         /// </summary>
         /// <value>
         /// The CAD rights.
         /// </value>
         public List<CADModulesEnum> CADRights
         {
             // The getter returns the stored list itself, so a caller that adds or removes entries
             // changes this setting in place.
             get => _cadRights;
             set => _cadRights = value;
         }

         /// <summary>
         /// Gets or sets the type of the application.
         /// </summary>
         /// <value>
         /// The type of the application.
         /// </value>
         public List<ApplicationTypeEnum> ApplicationType
         {
             get => _applicationType;
             set => _applicationType = value;
         }

         public bool IsFavorited
         {
             get => _isFavorited;
             set => _isFavorited = value;
         }

         public string PhotoURL
         {
             get => _photoURL;
             set => _photoURL = value;
         }

         public bool IsBlocked
         {
             get => _isBlocked;
             set => _isBlocked = value;
         }

         /// <summary>
         /// Gets or sets a value indicating whether MFA is required
         /// </summary>
         [DataMember(IsRequired = false)]
         public bool MFARequired
         {
             get => _mFARequired;
             set => _mFARequired = value;
         }

         /// <summary>
         /// Gets or sets the level of the field module.
         /// </summary>
         /// <value>
         /// The level of the field module.
         /// </value>
         [DataMember(IsRequired = false)]
         public FieldLevelEnum FieldLevel
         {
             get => _fieldLevel;
             set => _fieldLevel = value;
         }

         /// <summary>
         /// Gets or sets the level of the box module.
         /// </summary>
         /// <value>
         /// The level of the box module.
         /// </value>
         [DataMember(IsRequired = false)]
         public BoxLevelEnum BoxLevel
         {
             get => _boxLevel;
             set => _boxLevel = value;
         }

         /// <summary>
         /// Gets or sets a value indicating whether the user has folder access.
         /// </summary>
         [DataMember(IsRequired = false)]
         public bool HasFolderAccess
         {
             get => _hasFolderAccess;
             set => _hasFolderAccess = value;
         }
    }

    /// <summary>
    /// Both members are nullable, so a user who has never opened a project can be stored with both
    /// left null.
    /// </summary>
    public class PluginUserData
    {
         private long? _latestProjectID;
         /// <summary>
         /// This holds no DateTimeKind rule, so any time-zone handling is up to the code that fills
         /// and reads it.
         /// </summary>
         private System.DateTime? _lastLogProjectOpen;

         public long? LatestProjectID
         {
             get => _latestProjectID;
             set => _latestProjectID = value;
         }

         public System.DateTime? LastLogProjectOpen
         {
             get => _lastLogProjectOpen;
             set => _lastLogProjectOpen = value;
         }
    }

    /// <summary>
    /// An image that may be part of a Location. 
    /// </summary>
    public class PostLocationImage
    {
         private List<KeyValueShared> _metadata;
         /// <summary>
         /// The getter hands back the same array that was assigned, not a copy. Changing its bytes
         /// afterwards changes the image this object carries.
         /// </summary>
         private byte[] _data;
         /// <summary>
         /// When unset, this holds the enum's zero value, not "unknown", so senders should set it
         /// explicitly.
         /// </summary>
         private LocationImageTypeEnum _type;
         private string _fileName;
         private string _binaryStoreGuid;

         /// <summary>
         /// Metadata about the image.
         /// </summary>
         public List<KeyValueShared> Metadata
         {
             get => _metadata;
             set => _metadata = value;
         }

         public byte[] Data
         {
             get => _data;
             set => _data = value;
         }

         public LocationImageTypeEnum Type
         {
             get => _type;
             set => _type = value;
         }

         public string FileName
         {
             get => _fileName;
             set => _fileName = value;
         }

         /// <summary>
         /// This member may be absent from a payload, and then it stays null. Callers must allow
         /// for an image carried only in Data, with no GUID.
         /// </summary>
         [DataMember(IsRequired = false)]
         public string BinaryStoreGuid
         {
             get => _binaryStoreGuid;
             set => _binaryStoreGuid = value;
         }
    }

    /// <summary>
    /// A class holding inputdata for the ValidateFileName object.
    /// </summary>
    public class ValidateFileNameData
    {
         private string _fileName;
         private string _gUID;
         /// <summary>
         /// FolderID is not nullable, so an unset request sends 0 rather than null. A receiver
         /// cannot tell "not given" from folder 0.
         /// </summary>
         private long _folderID;

         /// <summary>
         /// Gets or sets the filename to check.
         /// </summary>
         /// <value>
         /// The filename to check.
         /// </value>
         public string FileName
         {
             get => _fileName;
             set => _fileName = value;
         }

         /// <summary>
         /// This is a plain string with no format check. Any value, including null, is passed on as
         /// it is.
         /// </summary>
         public string GUID
         {
             get => _gUID;
             set => _gUID = value;
         }

         /// <summary>
         /// Gets or sets the folderID to check for validity.
         /// </summary>
         /// <value>
         /// The folderID to check for validity.
         /// </value>
         public long FolderID
         {
             get => _folderID;
             set => _folderID = value;
         }
    }

    /// <summary>
    /// Class for holding warning/errors to the ValidateFileName function.
    /// Errors means that the filename is not valid.
    /// Warnings mean that the filename is acceptable but something might be wrong.
    /// When a ValidationResult has no errors, then it means that the filname is valid.
    /// </summary>
    public class ValidationResult
    {
         /// <summary>
         /// The errors and warnings lists start null. A reader that checks validity by asking for
         /// "no errors" should treat both null and empty as no errors.
         /// </summary>
         private List<string> _errors;
         private List<string> _warnings;
         private string _overAllError;
         private List<KeyValueStringString> _fileGUIDToError;
         private List<KeyValueStringString> _fileGUIDToWarnings;
         private List<KeyValueStringString> _fileGUIDServerError;

         /// <summary>
         /// The lower-case member names are the names the serializer writes. Renaming these
         /// properties changes the wire names and breaks the other side of the exchange.
         /// </summary>
         public List<string> errors
         {
             get => _errors;
             set => _errors = value;
         }

         public List<string> warnings
         {
             get => _warnings;
             set => _warnings = value;
         }
         
         /// <summary>
         /// Optional, so an older payload without it leaves this null. The per-file lists below may
         /// still carry errors when this is null.
         /// </summary>
         [DataMember(IsRequired = false)]
         public string overAllError
         {
             get => _overAllError;
             set => _overAllError = value;
         }

         /// <summary>
         /// Denotes validation errors per file. The key is file guid, and the error or warning is the value
         /// </summary>
         /// <value>
         /// The file unique identifier to error.
         /// </value>
         [DataMember(IsRequired = false)]
         public List<KeyValueStringString> fileGUIDToError
         {
             get => _fileGUIDToError;
             set => _fileGUIDToError = value;
         }

         [DataMember(IsRequired = false)]
         public List<KeyValueStringString> fileGUIDToWarnings
         {
             get => _fileGUIDToWarnings;
             set => _fileGUIDToWarnings = value;
         }

         /// <summary>
         /// Server errors per file. The key is file guid, and the error is the value.
         /// </summary>
         /// <value>
         /// The file unique identifier to error.
         /// </value>
         [DataMember(IsRequired = false)]
         public List<KeyValueStringString> fileGUIDServerError
         {
             get => _fileGUIDServerError;
             set => _fileGUIDServerError = value;
         }
    }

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
