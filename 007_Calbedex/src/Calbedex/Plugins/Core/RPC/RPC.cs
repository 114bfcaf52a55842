using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
  /// <summary>
  /// One column of project data to show, tied to a property definition.
  /// </summary>
  public class BoxCADColumn
  {
    #region Fields
    private Guid _propertyDefinitionMasterID;
    private String _name;
    private PropertyTypeEnum _valueType;
    private Int32 _columnWidth;
    /// <summary>
    /// Null and empty lists both stay possible because nothing here sets a default.
    /// </summary>
    private List<AssetTypeEnum> _types;
    #endregion

    /// <summary>
    /// The property definition which describes the source of the property
    /// </summary>
    public Guid PropertyDefinitionMasterID
    {
      get
      {
        return _propertyDefinitionMasterID;
      }
      set
      {
        _propertyDefinitionMasterID = value;
      }
    }

    /// <summary>
    /// Name of the desired property
    /// </summary>
    public String Name
    {
      get
      {
        return _name;
      }
      set
      {
        _name = value;
      }
    }

    /// <summary>
    /// Type which can be used to determine display formatting
    /// </summary>
    public PropertyTypeEnum ValueType
    {
      get
      {
        return _valueType;
      }
      set
      {
        _valueType = value;
      }
    }

    /// <summary>
    /// Desired initial column width for display in pixels
    /// </summary>
    public Int32 ColumnWidth
    {
      get
      {
        return _columnWidth;
      }
      set
      {
        _columnWidth = value;
      }
    }

    /// <summary>
    /// Asset Types the property belongs to
    /// </summary>
    public List<AssetTypeEnum> Types
    {
      get
      {
        return _types;
      }
      set
      {
        _types = value;
      }
  }

  }

  /// <summary>
  /// Describes one file to upload. When ExistingBoxName matches a file already linked to the
  /// application, Name, MasterID and AreaFileID are ignored and the upload becomes a new version of
  /// that file.
  /// </summary>
  public class BoxCADFile
  {
    private string _name;
    private string _existingBoxName;
    private string _externalID;
    private Guid? _masterID;
    private Guid? _areaFileId;
    private Guid? _folderID;
    private String _version;
    private Boolean _modelFile;
    private String _assetTypeName;
    /// <summary>
    /// Consumers expect an empty list rather than null when there are no properties, but this class
    /// does not create one, so the producer must.
    /// </summary>
    private List<BoxCADProperty> _properties;
    /// <summary>
    /// When true, SelectableStatusKeyValues supplies the statuses offered to the user and
    /// SelectedStatusID holds the one picked.
    /// </summary>
    private Boolean _statusCodeRequired;
    private List<KeyValueRPC_IDString> _selectableStatusKeyValues;
    /// <summary>
    /// Must be a key from SelectableStatusKeyValues or null; the only other allowed change is back
    /// to null.
    /// </summary>
    private Guid? _selectedStatusID;
    /// <summary>
    /// Not marked as a data member, unlike some of its neighbours, and has no documented meaning
    /// here.
    /// </summary>
    private string _path;

    /// <summary>
    /// Name of the file to be uploaded without an extension.
    /// <para />
    /// If the <see cref="BoxCADFile.ExistingBoxName" /> is specified, and there already is a file
    /// connected to <see cref="BoxCADAppData.ApplicationID" />, this setting is ignored since that
    /// scenario adds a new version to the existing file.
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        _name = value;
      }
    }

    /// <summary>
    /// If another file has already been uploaded from the target application this is the name that
    /// was used for the file in Calbedex. In this case the file to be uploaded will be added as a new
    /// version to the already existing file in Calbedex. The old versions will be marked as superseded
    /// in Calbedex until the last version number is reached.
    /// <para />
    /// A custom project-wise unique ID string can be specified as <see cref="BoxCADFile.ExternalID" />
    /// to use instead of relying on the identity generated in the Calbedex system (this is the value
    /// stored as MasterID). This ExternalID is useful in cases where several single use/target
    /// applications work with the same file or when the target application requires a specific
    /// identity. Note that it is never allowed to enter drawings as assets or vice versa within the
    /// same project.
    /// </summary>
    [DataMember(IsRequired = false)]
    public string ExistingBoxName
    {
      get
      {
        return _existingBoxName;
      }
      set
      {
        _existingBoxName = value;
      }
    }

    /// <summary>
    /// Id (or two) given in <see cref="BoxCADProject.BoxCADID" /> or
    /// <see cref="BoxCADProject.BoxCADIDs" /> when the file was uploaded/placed.
    /// </summary>
    public string ExternalID
    {
      get
      {
        return _externalID;
      }
      set
      {
        _externalID = value;
      }
    }

    /// <summary>
    /// Unique identifier for the file.
    /// <para />
    /// If the <see cref="BoxCADFile.ExistingBoxName" /> is specified, and there already is a file
    /// connected to <see cref="BoxCADAppData.ApplicationID" />, this setting is ignored since that
    /// scenario adds a new version to the existing file.
    /// </summary>
    public Guid? MasterID
    {
      get
      {
        return _masterID;
      }
      set
      {
        _masterID = value;
      }
    }

    /// <summary>
    /// Unique identifier for the area file versions.
    /// <para />
    /// If the <see cref="BoxCADFile.ExistingBoxName" /> is specified, and there already is a file
    /// connected to <see cref="BoxCADAppData.ApplicationID" />, this setting is ignored since that
    /// scenario adds a new version to the existing file.
    /// </summary>
    [DataMember(IsRequired = false)]
    public Guid? AreaFileID
    {
      get
      {
        return _areaFileId;
      }
      set
      {
        _areaFileId = value;
      }
    }

    /// <summary>
    /// If this property has been set to not empty, this defines the folder where the file should be
    /// saved);
    /// </summary>
    public Guid? FolderID
    {
      get
      {
        return _folderID;
      }
      set
      {
        _folderID = value;
      }
    }

    /// <summary>
    /// Version string to help users and others to know which version is latest.
    /// <para />
    /// It is recommended to use the version naming format
    /// [&lt;major&gt;.&lt;minor&gt;][.&lt;build&gt;[.&lt;revision&gt;]] since that makes it
    /// possible for the system to sort the items based on version number. If not that format it is
    /// sorted by numerical value (not text) of the first integer found in the string. If not
    /// getting this behavior with a specific format, the correct order can still be manually
    /// specified by giving the first number part in the strings a proper order.
    /// Examples:
    /// 1.0.0.1 (major.minor.build.revision valid format)
    /// 2.1 (major.minor valid format)
    /// A.2.0.0.1 (not standard valid format)
    /// 2-1 (not standard valid format)
    /// Ver 101 (valid format since found integer: 101)
    /// 101 (valid format)
    /// </summary>
    public String Version
    {
      get
      {
        return _version;
      }
      set
      {
        _version = value;
      }
    }

    /// <summary>
    /// Is a model file if true, drawing if false.
    /// </summary>
    public Boolean ModelFile
    {
      get
      {
        return _modelFile;
      }
      set
      {
        _modelFile = value;
      }
    }

    /// <summary>
    /// If this property is specified and such an Asset Type exists for the selected folder in
    /// Calbedex the model file data is associated to that. If the Asset Type is not found, the default
    /// Asset Type is associated.
    /// </summary>
    public String AssetTypeName
    {
      get
      {
        return _assetTypeName;
      }
      set
      {
        _assetTypeName = value;
      }
    }

    /// <summary>
    /// If none, empty list.
    /// </summary>
    public List<BoxCADProperty> Properties
    {
      get
      {
        return _properties;
      }
      set
      {
        _properties = value;
      }
  }

    /// <summary>
    /// If true, the target application is responsible for setting a specific status to be applied
    /// on the new uploaded version. The intention with that is for the users in Calbedex to be able to
    /// filter for files which requires work to be done in the target application, e.g. to add tags
    /// to items in models. A typical workflow is that the uploading target application also sets
    /// this status again in Calbedex when the tags has been inserted in the model and the model file
    /// is ready for upload again.
    /// </summary>
    [DataMember(IsRequired = false)]
    public bool StatusCodeRequired
    {
      get
      {
        return _statusCodeRequired;
      }
      set
      {
        _statusCodeRequired = value;
      }
    }

    /// <summary>
    /// If the StatusCodeRequired property is true, this property is specified, so that the target
    /// application can give feedback of in its user interface which possible status codes that can
    /// be set.
    /// The key is the KeyValuePair keu property and the value the string in the user interface.
    ///
    /// </summary>
    [DataMember(IsRequired = false)]
    public List<KeyValueRPC_IDString> SelectableStatusKeyValues
    {
      get
      {
        return _selectableStatusKeyValues;
      }
      set
      {
        _selectableStatusKeyValues = value;
      }
    }

    /// <summary>
    /// Defines which of the items in the list passed as SelectableStatusKeyValues have been selected by the user.
    /// The value is the KeyValuePair key property and the only changes valid to affect the the value is to null.
    /// </summary>
    [DataMember(IsRequired = false)]
    public Guid? SelectedStatusID
    {
      get
      {
        return _selectedStatusID;
      }
      set
      {
        _selectedStatusID = value;
      }
    }

    public string Path
    {
      get
      {
        return _path;
      }
      set
      {
        _path = value;
      }
    }
  }

  /// <summary>
  /// One typed property value sent with a file. The value is carried as text in DummyString, or as
  /// DummyDateTime for date properties that arrive already serialized.
  /// </summary>
  public class BoxCADProperty
  {
    /// <summary>
    /// The FM/VP property definition which describes the source of the property
    /// </summary>
    private Guid _propertyDefinitionMasterID;

    /// <summary>
    /// Which property type specified in ContainerService.PropertyTypeEnum
    /// </summary>
    private PropertyTypeEnum _propertyType;

    /// <summary>
    /// We can not send unknown types of javascript objects directly to the
    /// client so we have to have it contained in string. Internally we have to
    /// convert it into its more exact internal object type and handle the
    /// property DateTime gracefully in the appropriate area of the user interface.
    /// We retrieve the value in UTC timezone value and handles timezone conversion
    /// in the user interface based on device timezone.
    /// </summary>
    private String _dummyString;

    /// <summary>
    /// We actually want the DateTime PropertyType to be retrieved typed like this
    /// because some asset properties (e.g. completed date) will return value in a
    /// direct serialized manner, while for asset properties you need to transfer
    /// the DateTime in string format through the DummyString property and serialize
    /// it manually.
    /// </summary>
    private DateTime? _dummyDateTime;

    /// <summary>
    /// Dropdown/List pr coltype
    /// </summary>
    private List<string> _dropdownValues;

    /// <summary>
    /// Display name only; the property is identified by PropertyDefinitionMasterID.
    /// </summary>
    private string _propertyName;

    /// <summary>
    /// The FM/VP property definition which describes the source of the property
    /// </summary>
    public Guid PropertyDefinitionMasterID
    {
      get
      {
        return _propertyDefinitionMasterID;
      }
      set
      {
        _propertyDefinitionMasterID = value;
      }
    }

    /// <summary>
    /// Which property type specified in ContainerService.PropertyTypeEnum
    /// </summary>
    public PropertyTypeEnum PropertyType
    {
      get
      {
        return _propertyType;
      }
      set
      {
        _propertyType = value;
      }
    }

    /// <summary>
    /// We can not send unknown types of javascript objects directly to the
    /// client so we have to have it contained in string. Internally we have to
    /// convert it into its more exact internal object type and handle the
    /// property DateTime gracefully in the appropriate area of the user interface.
    /// We retrieve the value in UTC timezone value and handles timezone conversion
    /// in the user interface based on device timezone.
    /// </summary>
    public String DummyString
    {
      get
      {
        return _dummyString;
      }
      set
      {
        _dummyString = value;
      }
    }

    /// <summary>
    /// We actually want the DateTime PropertyType to be retrieved typed like this
    /// because some asset properties (e.g. completed date) will return value in a
    /// direct serialized manner, while for asset properties you need to transfer
    /// the DateTime in string format through the DummyString property and serialize
    /// it manually.
    /// </summary>
    public DateTime? DummyDateTime
    {
      get
      {
        return _dummyDateTime;
      }
      set
      {
        _dummyDateTime = value;
      }
    }

    /// <summary>
    /// Dropdown/List values
    /// </summary>
    public List<string> DropdownValues
    {
      get
      {
        return _dropdownValues;
      }
      set
      {
        _dropdownValues = value;
      }
    }

    /// <summary>
    /// Name of property
    /// </summary>
    public string PropertyName
    {
      get
      {
        return _propertyName;
      }
      set
      {
        _propertyName = value;
      }
    }
  }

  /// <summary>
  /// A destination folder for uploads. Folders form a tree through ParentID.
  /// </summary>
  public class BoxCADFolder
  {
    #region Fields
    private Guid _id;
    private String _name;
    /// <summary>
    /// Nullable so that the root folder, which has no parent, can be told apart.
    /// </summary>
    private Guid? _parentID;
    /// <summary>
    /// False for an empty folder, so false does not by itself mean access is denied.
    /// </summary>
    private Boolean _hasWritePermission;
    /// <summary>
    /// Ids of metadata that must be supplied for drawing uploads to this folder. The list may be
    /// absent from the payload, since it is not required.
    /// </summary>
    private List<Guid> _requiredDrawingMetadata;
    /// <summary>
    /// Same as above, for model uploads.
    /// </summary>
    private List<Guid> _requiredModelMetadata;
    #endregion

    #region Properties

    /// <summary>
    /// Unique identifier for the folder
    /// </summary>
    public Guid ID
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }

    /// <summary>
    /// Name of the folder
    /// </summary>
    public String Name
    {
      get
      {
        return _name;
      }
      set
      {
        _name = value;
      }
    }

    /// <summary>
    /// Unique identifier of the parent folder. Will be empty string for the root folder.
    /// </summary>
    public Guid? ParentID
    {
      get
      {
        return _parentID;
      }
      set
      {
        _parentID = value;
      }
    }

    /// <summary>
    /// If true the folder can be seen and contains files that are visible to users with something less than modify permissions.
    /// Empty container give this false, any file in the folder with real/modify or admin permissions give this true.
    /// </summary>
    public Boolean HasWritePermission
    {
      get
      {
        return _hasWritePermission;
      }
      set
      {
        _hasWritePermission = value;
      }
    }

    /// <summary>
    /// List of required drawing metadata by id
    /// </summary>
    [DataMember(IsRequired = false)]
    public List<Guid> RequiredDrawingMetadata
    {
      get
      {
        return _requiredDrawingMetadata;
      }
      set
      {
        _requiredDrawingMetadata = value;
      }
    }

    /// <summary>
    /// List of required model metadata by id
    /// </summary>
    [DataMember(IsRequired = false)]
    public List<Guid> RequiredModelMetadata
    {
      get
      {
        return _requiredModelMetadata;
      }
      set
      {
        _requiredModelMetadata = value;
      }
    }

    #endregion
  }

  /// <summary>
  /// Groups uploaded files into a named package.
  /// </summary>
  public class BoxCADPackageUploadItem
  {
    #region Fields

    /// <summary>
    /// Null while the package does not yet have an id.
    /// </summary>
    private Int64? _packageID;
    private String _packageName;
    private String _description;

    #endregion

    #region Properties
    /// <summary>
    /// Unique id for this package.
    /// </summary>
    public Int64? PackageID
    {
      get
      {
        return _packageID;
      }
      set
      {
        _packageID = value;
      }
    }

    /// <summary>
    /// Name of this package
    /// </summary>
    public String PackageName
    {
      get
      {
        return _packageName;
      }
      set
      {
        _packageName = value;
      }
    }

    /// <summary>
    /// Description of this package
    /// </summary>
    public String Description
    {
      get
      {
        return _description;
      }
      set
      {
        _description = value;
      }
    }
    #endregion
  }
}
