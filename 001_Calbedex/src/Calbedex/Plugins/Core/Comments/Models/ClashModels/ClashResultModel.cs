/*
 * Plain data holder for one clash result, with its identifiers, description, author and creation
 * date, building numbers, assignment, state and comment locations; Location starts as an empty
 * list.
 */
using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.ClientModels;
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels
{
    class ClashResultModel
    {
        public string Description;
        public string ClashGuid;
        public string ClashName;
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
        public DateTime CreationDate;
        public string CreationAuthor;
        public String LocationName;
        public int BuildingBase;
        public int BuildingID;
        public string ApprovedBy;
        public string AssingedTo;
        public ClashState ClashStatus;
    }
}
