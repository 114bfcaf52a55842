/*
 * Holds one project's settings for a user: identifiers, CAD rights, allowed application types and
 * access flags. Every bool defaults to false, FieldLevel to STANDARD and BoxLevel to BASIC.
 * ApplicationType starts as a one-item list holding ALL, so a new instance allows every type until
 * the list is replaced.
 */
using Calbedex.Plugins.Core.ExternalEvents;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginProjectSetting
    {
        public string ProjectName { get; set; }
        public int? ProjectID { get; set; }
        public int? SiteRightID { get; set; }
        public int? SiteID { get; set; }
        /// <summary>
        /// CADRights has no initializer, so it stays null until it is assigned.
        /// </summary>
        public List<CADModulesEnum> CADRights { get; set; }

        //If no app type is set allow all
        public List<ApplicationTypeEnum> ApplicationType { get; set; } = new List<ApplicationTypeEnum>() { ApplicationTypeEnum.ALL };

        public bool IsFavorited { get; set; } = false;
        public string PhotoURL { get; set; }
        public bool IsBlocked { get; set; } = false;

        /// <summary>
        /// The members from here down are marked DataMember(IsRequired = false), so they may be
        /// left out when the type is serialized.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MFARequired { get; set; } = false;

        [DataMember(IsRequired = false)]
        public FieldLevelEnum FieldLevel { get; set; } = FieldLevelEnum.STANDARD;

        [DataMember(IsRequired = false)]
        public BoxLevelEnum BoxLevel { get; set; } = BoxLevelEnum.BASIC;

        [DataMember(IsRequired = false)]
        public bool HasFolderAccess { get; set; } = false;
    }
}
