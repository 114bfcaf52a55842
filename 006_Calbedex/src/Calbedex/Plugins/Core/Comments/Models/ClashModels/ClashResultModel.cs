/*
 * Carries one clash result as public fields: identity, authorship, building references, status and
 * a list of comment locations.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels;

internal class ClashResultModel
{
    public string Description;
    public string ClashGuid;
    public string ClashName;
    public DateTime CreationDate;
    public string CreationAuthor;
    public string LocationName;
    public int BuildingBase;
    public int BuildingID;
    public string ApprovedBy;
    public string AssingedTo;
    public ClashStatusKind ClashStatus;
    /// <summary>
    /// Only Location has an initializer, so callers can add entries to it without a null check.
    /// </summary>
    public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
}
