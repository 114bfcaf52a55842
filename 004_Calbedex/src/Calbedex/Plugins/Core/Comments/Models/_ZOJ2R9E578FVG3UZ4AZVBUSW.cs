using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClashTestModel 
    {
        public string TestName;
        public double Tolerance;
        public int TotalClashes;
        public ClashTestType TestType;
        public ClashTestStatus TestStatus;
        public DateTime LastTimeTestRan;
    }

    internal class KeyValueShared {
        public string Key;

        public string Value;
    }

    internal class LocationImage 
    {
        public List<KeyValueShared> Metadata;


        public byte[] Data;

        public string FileName;

        public string BinaryStoreGuid;

    }

    internal class ClashTests {
        public string Name;

        public Guid Guid;
    }

    internal class ClippingPlane
    {
        public Vector3 Location;

        public Vector3 Direction;
    }

    /// <summary>
    /// The values are explicit, so they stay fixed even if the members are reordered.
    /// </summary>
    internal enum ClashTestStatus
    {

        New = 0,

        Old = 1,

        Partial = 2,

        Complete = 3,

    }

    internal enum ClashTestType
    {

        Hard = 0,

        HardConservative = 1,

        Clearance = 2,

        Duplicate = 3,

        Custom = 4,

    }

    internal enum ClashResultStatus
    {

        New = 0,

        Active = 1,

        Reviewed = 2,

        Approved = 3,

        Resolved = 4,

    }
}

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// These numbers are sent over the wire, so keep them unchanged.
    /// </summary>
    public enum ProductTypeEnum
    {
        /// <summary>
        /// Calbedex BUILD 
        /// </summary>
        CalbedexBuild = 0,
        /// <summary>
        /// Calbedex FM 
        /// </summary>
        CyvaNix = 1,
        /// <summary>
        /// Calbedex APARTMENT 
        /// </summary>
        CalbedexApartment = 2,
    }

    public class ProductItem
    {
        public ProductTypeEnum Type;
        public string Name;
        public string ItemId;
        /// <summary>
        /// IsRequired = false means the member may be missing from the payload, and the field then
        /// keeps its default value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string SoldUnitId;
        public bool IsFavorite;
        public string PhotoUrl;
        public EntityId SiteUserId;
        public bool Blocked;

        public bool HasFreeBim;

        public bool UserIsFreeBimAdmin;

        /// <summary>
        /// To determine if the site requires multi factor authentication
        /// </summary>
        public bool MFARequired;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool IsInvitation;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool IsOwnerPortalUser;

        public System.DateTime LastUseDate;

        public string Link;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ProjectNumber;
    }
}

namespace Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping
{
    /// <summary>
    /// Unresolved is the default (0), so a state that is never set reads as unresolved.
    /// </summary>
    public enum FileMappingState
    {
        Unresolved,
        MappedToExisting,
        New,
        Overwrite,
        AutoMapped
    }
}

namespace Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping
{
    /// <summary>
    /// Custom stable IDs used for mapping categories
    /// </summary>
    internal enum CustomMappingPropertyId
    {
        /// <summary>
        /// The ids are negative and fixed. NameFormatN equals -(N + 2), for example NameFormat2 =
        /// -4.
        /// </summary>
        UserInput = -1,
        NameFormat0 = -2,
        NameFormat1 = -3,
        NameFormat2 = -4,
        NameFormat3 = -5

    }
}

namespace Calbedex.Plugins.Core.RPC
{
    public class FmMetaData
    {
        public bool SubmitChanges;

        public bool ManualFmImport;

        public bool UpdateAreas;

        public long BuildingBaseId;

        public List<RevitFmRoomMapping> RoomMappings;

        public List<RoomLevelMapping> RoomLevelMappings;
    }

    public class FmUploadData
    {
        public List<long> BuildingModelIds;

        public long BuildingBaseId;

        public long BaseBuildingModelId;

        public List<RoomLevelMapping> RoomLevelMappings;

        /// <summary>
        /// The BIM commit details travel with the upload.
        /// </summary>
        public Commit3dFM BIMData;
    }

    public class Commit3dFM
    {

        /// <summary>
        /// Model Id
        /// </summary>
        public long ModelId;

        /// <summary>
        /// Building Id
        /// </summary>
        public long BuildingId;

        public bool Surroundings;

        public bool Gridlines;

        /// <summary>
        /// Rooms in BIM model
        /// </summary>
        public bool Rooms;
    }

    public class RevitFmRoomMapping
    {
        public string CyvaNixMatchName;
        public string RevitParameterName;
    }

    public class RoomLevelMapping
    {
        public string RoomUniqueId;
        public string LevelUniqueId;
    }

    /// <summary>
    /// Used to parse the response from a Commit Rollback
    /// </summary>
    public enum RollbackResponseEnum
    {
        /// <summary>
        /// UnknownError is 0, so a response that sets no value parses as an unknown error.
        /// </summary>
        UnknownError,
        CommitInProgress,
        UploadAlreadyCommitted,
        RollbackSuccessful,
    }

    public class FmBuildingInfo
    {
        public string Location;

        public string Estate;

        public string Name;

        public string Address;

        public int MasterId;

        /// <summary>
        /// Null means no BIM building base is linked.
        /// </summary>
        public long? BimBuildingBaseId;
    }

    public class VersionParser
    {
        public List<int> ClientVersionNumbers;
    }

    public class RequestInfo
    {
        public string Authentication;
        public CyvaNixModuleEnum Module;
        public string ClientSoftwareName;
        public string ClientSoftwareVersion;

        /// <summary>
        /// The optional members below may be absent. They then read as false, 0 or null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool EnabledImpersonatorChanges;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public int ViewID;

        public string ClientLanguageCode;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string HelpDeskSessionId;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string HelpDeskEmail;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string HelpDeskAccessToken;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ClientSoftwareDisplayVersion;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string MobilePlatform;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public VersionParser ClientVersion;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ClientIsFmApp;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ClientIsHelpDeskApp;

        public string Url;

        public string CustomerId;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string FullRequestMethodName;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ShortRequestMethodName;
    }

    /// <summary>
    /// Values depend on position. BuildingInspection is set to 6, so 5 is unused and the members
    /// that follow count on from 7 (UserAdministration 7 up to Location 18). Inserting a member
    /// before Location shifts every number after it.
    /// </summary>
    public enum CyvaNixModuleEnum
    {
        Unknown,
        BuildingArchive,
        SpaceManagement,
        LeaseManagement,
        Documentation,
        BuildingInspection = 6,
        UserAdministration,
        BuildingParts,
        PreventiveMaintenance,
        Energy,
        EvacuationPlan,
        HelpDesk,
        Economy,
        CompanyAdministration,
        Projects,
        Dashboard,
        InventoryManagement,
        Location,
        /// <summary>
        /// From here on the values are explicit and do not depend on the members above.
        /// </summary>
        BIMDocumentationStd = 50,
        BIMDocumentationPro = 51,
        OaMStd = 52,
        OaMPro = 53,
        HelpDeskStd = 54,
        HelpDeskPro = 55,
        AwsAdministration = 97,
        Settings = 98,
        System = 99,
    }

    /// <summary>
    /// System attribute names/mappings for physical room
    /// </summary>
    public class RPC_SystemAttribute
    {
        public string TargetType;

        /// <summary>
        /// Layer field ID
        /// </summary>
        public int LayerFieldID;

        public string MatchName;

        public string ColumnName;

        public string Name;

        public RPC_SystemAttributeTypeEnum Type;

        /// <summary>
        /// Matched attribute in Revit
        /// </summary>
        public string MatchedAttributeName;
    }

    /// <summary>
    /// The values start at 1, so 0 is not a valid type and is what an unset field holds.
    /// </summary>
    public enum RPC_SystemAttributeTypeEnum
    {
        RoomName = 1,
        RoomNumber = 2,
        RoomCategory = 3,
        RoomSubCategory = 4,
        RoomUser = 5,
        RoomSubUser = 6
    }
}
