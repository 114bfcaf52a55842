/*
 * A property bag of one project's settings: an optional project id, site numbers, rights and
 * application-type lists, and flags, with no logic of its own.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class PluginProjectSetting
    {
    public string ProjectName { get; set; }
    /// <summary>
    /// Nullable ids let a setting leave its project, site right or site unset, which is distinct
    /// from zero.
    /// </summary>
    public EntityId? ProjectID { get; set; }
    public int? SiteRightID { get; set; }
    public int? SiteID { get; set; }
    /// <summary>
    /// Neither list is initialized here, so each is null until assigned.
    /// </summary>
    public List<CADModulesEnum> CADRights { get; set; }
    public List<ApplicationTypeEnum> ApplicationType { get; set; }
    public bool IsFavorited { get; set; }
    public string PhotoURL { get; set; }
    public bool IsBlocked { get; set; }
    /// <summary>
    /// IsRequired = false lets serialized input omit this member and the three below; an omitted
    /// one keeps its default.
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
