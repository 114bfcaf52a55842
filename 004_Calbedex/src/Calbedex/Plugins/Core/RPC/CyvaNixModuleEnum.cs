using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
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
}
