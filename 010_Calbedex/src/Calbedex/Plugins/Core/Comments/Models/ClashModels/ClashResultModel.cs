/*
 * Carries one clash result as public fields: text details, creator and assignee, building numbers,
 * a status and a list of comment locations.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using WeavyIntegrationClashStatus = Calbedex.Plugins.Core.Comments.Models.ClashResultStatus;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels
{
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


        /// <summary>
        /// The status type is the ClashResultStatus enum, used here under the alias declared in the
        /// usings.
        /// </summary>
        public WeavyIntegrationClashStatus ClashStatus;
        /// <summary>
        /// Starts as an empty list, so callers can add locations without first checking for null.
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
    }
}
