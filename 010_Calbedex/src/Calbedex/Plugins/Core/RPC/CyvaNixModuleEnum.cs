/*
 * Integer codes for product modules with explicit, gapped values: 5 is unused, 19 to 49 are
 * skipped, Std and Pro variants take 50 to 55, and administration, settings and system sit at 97
 * to 99, so a missing code must not be assumed to follow from its neighbours.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum CyvaNixModuleEnum : int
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
        System = 99,
    }
}
