/*
 * Describes one product entry as public fields: its type, name and ids, favourite, blocked,
 * FreeBim and MFA flags, a photo URL, a link and a last-use date.
 */
using System;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ProductItem
    {
        public ProductTypeEnum Type;
        public string Name;
        public string ItemId;
        /// <summary>
        /// With IsInvitation and IsOwnerPortalUser, one of three members marked IsRequired = false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SoldUnitId;
        public bool IsFavorite;
        public string PhotoUrl;
        public LongKey SiteUserId;
        public bool Blocked;
        public bool HasFreeBim;
        public bool UserIsFreeBimAdmin;
        public bool MFARequired;
        [DataMember(IsRequired = false)]
        public bool IsInvitation;
        [DataMember(IsRequired = false)]
        public bool IsOwnerPortalUser;
        public DateTime LastUseDate;
        public string Link;
    }
}
