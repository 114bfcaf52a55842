/*
 * Defines a module enumeration and RequestInfo, a plain data holder carrying an authentication
 * string, one of those modules, client software, version and language details, help desk and
 * customer fields, and the full and short request method names. Fields marked DataMember with
 * IsRequired = false are the ones a data contract serializer accepts as absent.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Module numbers are explicit and have gaps: no member uses 5, and values jump from 18 to 50
    /// and from 55 to 97.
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

        /// <summary>
        /// Values 50 to 55 come in Std and Pro pairs, each Pro one higher than its Std.
        /// </summary>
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
        public string ClientSoftwareDisplayVersion;

        [DataMember(IsRequired = false)]
        public string MobilePlatform;

        /// <summary>
        /// Holds the client version as a VersionParser, whose only field is a list of integers.
        /// </summary>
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
}
