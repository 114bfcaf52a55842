using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class ProductItem
    {
        public ProductTypeEnum Type;
        public string Name;
        public string ItemId;
        /// <summary>
        /// IsRequired = false means the member may be missing from the payload, and the field then
        /// keeps its default value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string SoldUnitId;
        public bool IsFavorite;
        public string PhotoUrl;
        public EntityId SiteUserId;
        public bool Blocked;

        public bool HasFreeBim;

        public bool UserIsFreeBimAdmin;

        /// <summary>
        /// To determine if the site requires multi factor authentication
        /// </summary>
        public bool MFARequired;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool IsInvitation;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool IsOwnerPortalUser;

        public System.DateTime LastUseDate;

        public string Link;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ProjectNumber;
    }
}
