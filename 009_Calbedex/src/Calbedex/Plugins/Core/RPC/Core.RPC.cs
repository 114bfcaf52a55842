/*
 * Declares enums and data types that hold only fields, so there is no shared state and no call
 * order to keep. Several types nest. FmUploadData embeds a Commit3dFM and a list of
 * RoomLevelMapping. FmMetaData holds lists of RevitFmRoomMapping and RoomLevelMapping. RequestInfo
 * carries a CyvaNixModuleEnum and a VersionParser, and ProductItem carries a ProductTypeEnum.
 * Fields marked DataMember(IsRequired = false) are declared optional for any serializer that
 * honours that attribute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC;
public class Commit3dFM
{
    public long ModelId;
    public long BuildingId;
    public bool Surroundings;
    public bool Gridlines;
    public bool Rooms;
}
/// <summary>
/// The values are not contiguous. Unknown is 0 and BuildingArchive to Documentation run from 1 to
/// 4. Then 5 is skipped: BuildingInspection restarts at 6 and Location ends at 18.
/// BIMDocumentationStd to HelpDeskPro cover 50 to 55, and AwsAdministration, Settings and System
/// are 97 to 99. A cast number such as 5 or 20 gives a value with no name, which matches none of
/// the named cases in a switch.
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
    BIMDocumentationStd = 50,
    BIMDocumentationPro,
    OaMStd,
    OaMPro,
    HelpDeskStd,
    HelpDeskPro,
    AwsAdministration = 97,
    Settings,
    System
}
public class FmBuildingInfo
{
    public string Location;
    public string Estate;
    public string Name;
    public string Address;
    public int MasterId;
    /// <summary>
    /// Nullable, unlike the long BuildingBaseId fields of FmMetaData and FmUploadData, so it can be
    /// null when no value is set.
    /// </summary>
    public long? BimBuildingBaseId;
}
public class FmMetaData
{
    public bool SubmitChanges;
    public bool ManualFmImport;
    public bool UpdateAreas;
    public long BuildingBaseId;
    public List<RevitFmRoomMapping> RoomMappings;
    public List<RoomLevelMapping> RoomLevelMappings;
}
/// <summary>
/// Shares the RoomLevelMapping type with FmMetaData. Each entry pairs a room unique id with a level
/// unique id, both as strings.
/// </summary>
public class FmUploadData
{
    public List<long> BuildingModelIds;
    public long BuildingBaseId;
    public long BaseBuildingModelId;
    public List<RoomLevelMapping> RoomLevelMappings;
    public Commit3dFM BIMData;
}
public class ProductItem
{
    public ProductTypeEnum Type;
    public string Name;
    public string ItemId;
    [DataMember(IsRequired = false)]
    public string SoldUnitId;
    public bool IsFavorite;
    public string PhotoUrl;
    public Identifier2 SiteUserId;
    public bool Blocked;
    public bool HasFreeBim;
    public bool UserIsFreeBimAdmin;
    public bool MFARequired;
    [DataMember(IsRequired = false)]
    public bool IsInvitation;
    [DataMember(IsRequired = false)]
    public bool IsOwnerPortalUser;
    public DateTime LastUseDate;
    public string Link;
    [DataMember(IsRequired = false)]
    public string ProjectNumber;
}
public enum ProductTypeEnum
{
    CalbedexBuild,
    CyvaNix,
    CalbedexApartment,
}
public class RPC_SystemAttribute
{
    public string TargetType;
    public int LayerFieldID;
    public string MatchName;
    public string ColumnName;
    public string Name;
    public RPC_SystemAttributeTypeEnum Type;
    public string MatchedAttributeName;
}
/// <summary>
/// No member is 0, so a new RPC_SystemAttribute has Type 0, which is none of RoomName (1) through
/// RoomSubUser (6).
/// </summary>
public enum RPC_SystemAttributeTypeEnum
{
    RoomName = 1,
    RoomNumber,
    RoomCategory,
    RoomSubCategory,
    RoomUser,
    RoomSubUser
}
public class RequestInfo
{
    public string Authentication;
    public CyvaNixModuleEnum Module;
    public string ClientSoftwareName;
    public string ClientSoftwareVersion;
    [DataMember(IsRequired = false)]
    public bool EnabledImpersonatorChanges;
    [DataMember(IsRequired = false)]
    public int ViewID;
    public string ClientLanguageCode;
    [DataMember(IsRequired = false)]
    public string HelpDeskSessionId;
    [DataMember(IsRequired = false)]
    public string HelpDeskEmail;
    [DataMember(IsRequired = false)]
    public string HelpDeskAccessToken;
    [DataMember(IsRequired = false)]
    public string ClientSoftwareDisplayVersion;
    [DataMember(IsRequired = false)]
    public string MobilePlatform;
    [DataMember(IsRequired = false)]
    public VersionParser ClientVersion;
    [DataMember(IsRequired = false)]
    public bool ClientIsFmApp;
    [DataMember(IsRequired = false)]
    public bool ClientIsHelpDeskApp;
    public string Url;
    public string CustomerId;
    [DataMember(IsRequired = false)]
    public string FullRequestMethodName;
    [DataMember(IsRequired = false)]
    public string ShortRequestMethodName;
}
public class RevitFmRoomMapping
{
    public string CyvaNixMatchName;
    public string RevitParameterName;
}
/// <summary>
/// UnknownError is 0, so an unset RollbackResponseEnum reads as UnknownError.
/// </summary>
public enum RollbackResponseEnum
{
    UnknownError,
    CommitInProgress,
    UploadAlreadyCommitted,
    RollbackSuccessful
}
public class RoomLevelMapping
{
    public string RoomUniqueId;
    public string LevelUniqueId;
}
/// <summary>
/// Has only this list of integers and no methods.
/// </summary>
public class VersionParser
{
    public List<int> ClientVersionNumbers;
}
