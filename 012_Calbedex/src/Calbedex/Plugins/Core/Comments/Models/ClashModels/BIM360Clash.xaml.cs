/*
 * Carries one clash result as public fields with no behaviour; Location starts as an empty list,
 * while unset strings stay null, ints zero and CreationDate at DateTime's default value.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Comments.Models.ClashModels
{
    internal class ClashResultModel
    {
        public string Description;
        public string ClashGuid;
        public string ClashName;
        public System.DateTime CreationDate;
        public string CreationAuthor;
        public string LocationName;
        public int BuildingBase;
        public int BuildingID;
        public string ApprovedBy;
        public string AssingedTo;
        public ClashStatus ClashStatus;
        public List<Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
    }
}
