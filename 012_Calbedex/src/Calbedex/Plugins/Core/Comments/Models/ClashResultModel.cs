/*
 * Groups one clash result's text, author, date, status and building identifiers in public fields,
 * with Location pre-created as an empty list so it can be appended to without a null check.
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

        /// <summary>
        /// Left unset, it holds DateTime.MinValue.
        /// </summary>
        public DateTime CreationDate;

        public string CreationAuthor;

        public string LocationName;

        public EntityId BuildingBase;

        public EntityId BuildingID;

        public string ApprovedBy;

        public string AssingedTo;
        public ClashResultStatus ClashStatus;

        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
    }
}
