/*
 * Carries one clash result as returned by batch fetches: its identity, description, author and
 * creation date, assignment, approval, status and building IDs, plus its saved view locations.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClashResultModel
    {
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
        /// <summary>
        /// Starts as an empty list, so locations can be added without a null check.
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
    }
}
