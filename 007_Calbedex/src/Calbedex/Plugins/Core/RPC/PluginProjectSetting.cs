using ArgusMonitoring.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Settings for one project as exchanged with the service. The lists have no initializer, so
    /// they stay null until assigned, and the nullable IDs may be absent.
    /// </summary>
    public class PluginProjectSetting
    {
        /// <summary>
        ///     A name of the project
        /// </summary>
        public String ProjectName { get; set; }

        /// <summary>
        ///     The ID of the project
        /// </summary>
        public ulong? ProjectID { get; set; }

        /// <summary>
        /// A site right id for the project
        /// </summary>
        public int? SiteRightID { get; set; }

        /// <summary>
        /// The site id of the project
        /// </summary>
        public int? SiteID { get; set; }

        /// <summary>
        /// The cad rights the user has for this project
        /// </summary>
        public List<CADModulesEnum> CADRights { get; set; }

        /// <summary>
        /// A list of application types
        /// </summary>
        public List<ApplicationTypeEnum> ApplicationType { get; set; }

        /// <summary>
        /// true if the project is favorited
        /// </summary>
        public bool IsFavorited { get; set; }

        /// <summary>
        /// The URL to the photo of the project
        /// </summary>
        public string PhotoURL { get; set; }

        /// <summary>
        /// true if the project is blocked
        /// </summary>
        public bool IsBlocked { get; set; }
        /// <summary>
        /// MFA Required on project preview
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MFARequired { get; set; }

        /// <summary>
        /// Field access level
        /// </summary>
        [DataMember(IsRequired = false)]
        public FieldLevelEnum FieldLevel { get; set; }

        /// <summary>
        /// Box access level
        /// </summary>
        [DataMember(IsRequired = false)]
        public BoxLevelEnum BoxLevel { get; set; }

        /// <summary>
        /// User has folder access
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool HasFolderAccess { get; set; }
    }
}
