/*
 * Carries one clash result as public fields with no behaviour: clash identity, description,
 * creation details, assignment, status and building references.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels
{
    using System;
    using System.Collections.Generic;

    internal class ClashResultModel
    {
        public string Description;
        public string ClashGuid;
        public string ClashName;
        public DateTime CreationDate;
        public string CreationAuthor;
        /// <summary>
        /// Starts as an empty list, so entries can be added without a null check; the string fields
        /// start null.
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
        public string LocationName;
        public int BuildingBase;
        public int BuildingID;
        public string ApprovedBy;
        public string AssingedTo;

        public ClashStatus ClashStatus;
    }
}
