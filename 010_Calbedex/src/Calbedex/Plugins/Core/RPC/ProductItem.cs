/*
 * Describes one product entry for a user, with its ProductTypeEnum type, name and ids, several
 * access flags, a photo URL, a link and the last use date.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class ProductItem
    {
        public ProductTypeEnum Type;
        public string Name;
        public string ItemId;
        /// <summary>
        /// DataMember with IsRequired set to false declares this and the other attributed fields
        /// optional, so a serializer that honours the attribute accepts data lacking them.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string SoldUnitId;
        public bool IsFavorite;
        public string PhotoUrl;
        public BuildingModelId SiteUserId;
        public bool Blocked;
        public bool HasFreeBim;
        public bool UserIsFreeBimAdmin;
        public bool MFARequired;
        [DataMember(IsRequired = false)]
        public bool IsInvitation;
        [DataMember(IsRequired = false)]
        public bool IsOwnerPortalUser;
        public System.DateTime LastUseDate;
        public string Link;
        [DataMember(IsRequired = false)]
        public string ProjectNumber;
    }
}
