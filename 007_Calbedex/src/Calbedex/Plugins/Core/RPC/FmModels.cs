/*
 * Defines the shapes exchanged for facility-management data. These are building info, import
 * options with room and level mappings, and an upload payload that bundles building model ids, a
 * base model id and level mappings with a 3D commit request. Commit3dFM names a model and a
 * building by id and switches surroundings, gridlines and rooms on or off.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class Commit3dFM
    {
        public long ModelId;
        public long BuildingId;
        public bool Surroundings;
        public bool Gridlines;
        public bool Rooms;
    }

    /// <summary>
    /// Values are explicit and not contiguous: 5 and 19 to 49 are unused, and 97 to 99 sit apart.
    /// Code that stores or sends the number must keep each value as written.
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

    public class FmBuildingInfo
    {
        public string Location;
        public string Estate;
        public string Name;
        public string Address;
        public int MasterId;
        /// <summary>
        /// Nullable, so a building may have no BIM base id.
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

    public class FmUploadData
    {
        public List<long> BuildingModelIds;
        public long BuildingBaseId;
        public long BaseBuildingModelId;
        public List<RoomLevelMapping> RoomLevelMappings;
        public Commit3dFM BIMData;
    }
}
