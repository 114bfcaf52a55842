/*
 * Holds one clash result as public fields: identity, creation details, location and building
 * identifiers, approval, assignee and status, plus a list of location entries that starts empty
 * rather than null.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models;

internal class ClashResultModel
{
    public string Description;

    public string ClashGuid;

    public string ClashName;

    public DateTime CreationDate;

    public string CreationAuthor;

    public string LocationName;

    public Identifier2 BuildingBase;

    public Identifier2 BuildingID;

    public string ApprovedBy;

    public string AssingedTo;

    public ClashResultStatus ClashStatus;

    public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
}
