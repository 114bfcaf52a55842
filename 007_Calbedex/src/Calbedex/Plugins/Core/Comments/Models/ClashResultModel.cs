/*
 * Carries one clash result as public mutable fields: its identity, creation details, status,
 * assignee and approver, building references, and the comment locations that show it.
 */
using Calbedex.Plugins.Core.Client.Shared.Enums;
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClashResultModel
    {
        /// <summary>
        /// Starts as an empty list, so locations can be added without a null check.
        /// </summary>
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
