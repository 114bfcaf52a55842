using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginProjectSetting
    {
    public string ProjectName { get; set; }
    /// <summary>
    /// Null means no project was given, which is not the same as any real id.
    /// </summary>
    public EntityId? ProjectID { get; set; }
    public int? SiteRightID { get; set; }
    public int? SiteID { get; set; }
    public List<CADModulesEnum> CADRights { get; set; }
    public List<ApplicationTypeEnum> ApplicationType { get; set; }
    public bool IsFavorited { get; set; }
    public string PhotoURL { get; set; }
    public bool IsBlocked { get; set; }
    /// <summary>
    /// Members marked IsRequired = false may be left out of a payload; a missing bool then reads as
    /// false and a missing enum as its default value.
    /// </summary>
    [DataMember(IsRequired = false)]
    public bool MFARequired { get; set; }
    [DataMember(IsRequired = false)]
    public FieldLevelEnum FieldLevel { get; set; }
    [DataMember(IsRequired = false)]
    public BoxLevelEnum BoxLevel { get; set; }
    [DataMember(IsRequired = false)]
    public bool HasFolderAccess { get; set; }
    }

    public class PluginUserData
    {
    public EntityId? LatestProjectID { get; set; }
    /// <summary>
    /// Null when no project open has been recorded.
    /// </summary>
    public System.DateTime? LastLogProjectOpen { get; set; }
    }

    public class PostLocationImage
    {
    public List<KeyValueShared> Metadata { get; set; }
    public byte[] Data { get; set; }
    public LocationImageTypeEnum Type { get; set; }
    public string FileName { get; set; }
    /// <summary>
    /// May be left out of a payload, in which case it stays null.
    /// </summary>
    [DataMember(IsRequired = false)]
    public string BinaryStoreGuid { get; set; }
    }

    public class ValidateFileNameData
    {
    public string FileName { get; set; }
    public string GUID { get; set; }
    public long FolderID { get; set; }
    }

    public class ValidationResult
    {
    /// <summary>
    /// The lower-case names are kept on purpose, because property names become the serialized
    /// member names and renaming them changes the wire shape.
    /// </summary>
    public List<string> errors { get; set; }
    public List<string> warnings { get; set; }
    [DataMember(IsRequired = false)]
    public string overAllError { get; set; }
    [DataMember(IsRequired = false)]
    public List<KeyValueStringString> fileGUIDToError { get; set; }
    /// <summary>
    /// These per-file lists pair a file GUID with a message and may be missing, so check them for
    /// null before reading.
    /// </summary>
    [DataMember(IsRequired = false)]
    public List<KeyValueStringString> fileGUIDToWarnings { get; set; }
    [DataMember(IsRequired = false)]
    public List<KeyValueStringString> fileGUIDServerError { get; set; }
    }

    public class ViewLocationState
    {
    /// <summary>
    /// Only ViewState always holds a value; every other member may be null, so readers must handle
    /// unset fields.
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
    public DoubleTwo LatLon { get; set; }
    public double? ZoomLevel { get; set; }
    public List<string> SelectedElementUniqueIDs { get; set; }
    public List<string> PeelData { get; set; }
    public List<double> ClippingData { get; set; }
    public EntityId? CaptureItemID { get; set; }
    public string FilterDescriptor { get; set; }
    public List<int> WorkPackageFilterIDs { get; set; }
    public DoubleFour MeasurePlane { get; set; }
    public string Measurements { get; set; }
    public string ViewPortExternalID { get; set; }
    public List<KeyValueSharedIntString> pointCloudViewCaptureGroupIDs { get; set; }
    public EntityId? ActiveCustomMapProviderID { get; set; }
    public int? ActiveMapProviderType { get; set; }
    public string MapOverlayState { get; set; }
    }
}
