/*
 * Describes one project as offered to a plugin: its name, nullable IDs, CAD module rights,
 * application types, favourite and blocked flags, a photo URL, and access-level settings.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using Calbedex.Plugins.Core.Abstractions.RPC.Models.Enums;
    using Calbedex.Plugins.Core.RPC.Models;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class PluginProjectSetting
    {
        public string ProjectName { get; set; }

        /// <summary>
        /// ProjectID, SiteRightID and SiteID are nullable, so each can be absent.
        /// </summary>
        public LongKey? ProjectID { get; set; }

        public int? SiteRightID { get; set; }

        public int? SiteID { get; set; }

        public List<CADModulesEnum> CADRights { get; set; }

        public List<ApplicationTypeEnum> ApplicationType { get; set; }

        public bool IsFavorited { get; set; }

        public string PhotoURL { get; set; }

        public bool IsBlocked { get; set; }

        /// <summary>
        /// This and the remaining members are flagged not required for data-contract serialization.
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
}
