/*
 * Holds one clash result's details, status, people and building identifiers as public fields, with
 * no behaviour.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    class ClashResultModel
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
        /// Starts as an empty list, so it is non-null unless reassigned and can hold several
        /// locations.
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
    }
}
