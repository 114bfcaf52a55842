/*
 * Describes one clash result with public fields rather than properties: text details, author and
 * creation time, building IDs, status and assignment, and a list of saved view locations.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using Newtonsoft.Json;
using Calbedex.Plugins.Core.Client.Shared.Models;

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
        /// Starts as an empty list, so items can be added without a null check, unlike the lists
        /// inside BoxCommentLocationModel, which start null.
        /// </summary>
        public List<BoxCommentLocationModel> Location = new List<BoxCommentLocationModel>();
    }



}
