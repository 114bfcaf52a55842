/*
 * Carries one clash result as public fields: identity, description, authorship, status,
 * assignment, building context and its location models. Location starts as an empty list, so it
 * can be appended to directly, while the string fields start null.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    class ClashResultModel
    {
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
        public string Description;
        public string ClashGuid;
        public string ClashName;
        public DateTime CreationDate;
        public string CreationAuthor;
        public string LocationName;
        public EntityId BuildingBase;
        public EntityId BuildingID;
        public string ApprovedBy;
        public string AssingedTo;
        public ClashResultStatus ClashStatus;
    }
}
