/*
 * Data contracts exchanged over RPC, held as public fields with no behaviour. FmUploadData nests a
 * Commit3dFM as BIMData, and both FmMetaData and FmUploadData carry a list of RoomLevelMapping.
 * ProductItem's Type field takes ProductTypeEnum, and RPC_SystemAttribute's Type takes
 * RPC_SystemAttributeTypeEnum.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class Commit3dFM
    {
        public long ModelId;
        public long BuildingId;

        public bool Surroundings;
        public bool Gridlines;
        public bool Rooms;
    }

    /// <summary>
    /// Values are explicit and leave gaps (5, 19 to 49, 56 to 96), so casting a number from a gap
    /// gives a value with no name rather than an error.
    /// </summary>
    public enum CyvaNixModuleEnum
    {
        Unknown = 0,
        BuildingArchive = 1,
        SpaceManagement = 2,
        LeaseManagement = 3,
        Documentation = 4,
        BuildingInspection = 6,
        UserAdministration = 7,
        BuildingParts = 8,
        PreventiveMaintenance = 9,
        Energy = 10,
        EvacuationPlan = 11,
        HelpDesk = 12,
        Economy = 13,
        CompanyAdministration = 14,
        Projects = 15,
        Dashboard = 16,
        InventoryManagement = 17,
        Location = 18,
        BIMDocumentationStd = 50,
        BIMDocumentationPro = 51,
        OaMStd = 52,
        OaMPro = 53,
        HelpDeskStd = 54,
        HelpDeskPro = 55,
        AwsAdministration = 97,
        Settings = 98,
        System = 99
    }

    /// <summary>
    /// Inside this namespace an unqualified Environment resolves to this enum, not
    /// System.Environment, so code here must fully qualify the system class to reach it.
    /// </summary>
    public enum Environment
    {
        None = 0,
        Prod = 1,
        Dev = 2,
        Local = 3,
        LocalDev = 4,
        LocalProd = 5,
        DevSds = 6,
        Stage = 7,
        Regression = 8,
        Hotfix = 9
    }

    public class FmBuildingInfo
    {
        /// <summary>
        /// Location, Estate, Name and Address are free strings; nothing here checks or formats
        /// them.
        /// </summary>
        public string Location;
        public string Estate;
        public string Name;
        public string Address;
        public int MasterId;
        /// <summary>
        /// Nullable, so an absent id stays distinct from 0, unlike the plain int MasterId.
        /// </summary>
        public long? BimBuildingBaseId;
    }

    public class FmMetaData
    {
        public bool SubmitChanges;
        public bool ManualFmImport;
        public bool UpdateAreas;
        public long BuildingBaseId;
        /// <summary>
        /// Reference fields, so both lists are null until a caller assigns them.
        /// </summary>
        public List<RevitFmRoomMapping> RoomMappings;
        public List<RoomLevelMapping> RoomLevelMappings;
    }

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
        public EntityId SiteUserId;
        public bool Blocked;
        public bool HasFreeBim;
        public bool UserIsFreeBimAdmin;
        public bool MFARequired;
        [DataMember(IsRequired = false)]
        public bool IsInvitation;
        [DataMember(IsRequired = false)]
        public bool IsOwnerPortalUser;
        /// <summary>
        /// A DateTime field; left unset it holds DateTime.MinValue.
        /// </summary>
        public System.DateTime LastUseDate;
        public string Link;
        [DataMember(IsRequired = false)]
        public string ProjectNumber;
    }

    /// <summary>
    /// CalbedexBuild is 0, so a product type that is never set reads as CalbedexBuild.
    /// </summary>
    public enum ProductTypeEnum
    {
        CalbedexBuild = 0,
        CyvaNix = 1,
        CalbedexApartment = 2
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
    /// No member is 0, so an unset Type field of this enum holds a value that matches no name.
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
