/*
 * Carries one clash result's name, ids, authorship, assignment and status, together with its
 * comment locations, as public fields with no behaviour.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels
{
    internal class ClashResultModel
    {
        public string                       Description;
        /// <summary>
        /// Unlike the other reference fields, Location starts as an empty list, so callers can add
        /// entries without a null check.
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
        public string                       ClashGuid;
        public string                       ClashName;
        public DateTime                     CreationDate;
        public string                       CreationAuthor;
        public string                       LocationName;
        public int                          BuildingBase;
        public int                          BuildingID;
        public string                       ApprovedBy;
        public string                       AssingedTo;
        public BoxClashViewlabelStatus      ClashStatus;
    }

    
}
