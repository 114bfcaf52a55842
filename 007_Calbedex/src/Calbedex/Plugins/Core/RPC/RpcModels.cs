/*
 * Defines RPC data for product entries a user can open, and for system attributes that match room
 * fields to layer columns. Several ProductItem fields carry DataMember with IsRequired set to
 * false.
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
        [DataMember(IsRequired = false)]
        public string SoldUnitId;
        public bool IsFavorite;
        public string PhotoUrl;
        public EntityId SiteUserId;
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
        [DataMember(IsRequired = false)]
        public string ProjectNumber;
    }

    /// <summary>
    /// CalbedexBuild is 0, so a ProductItem whose Type is never set reads as CalbedexBuild.
    /// </summary>
    public enum ProductTypeEnum
    {
        CalbedexBuild, CyvaNix, CalbedexApartment
    }

    public class RPC_SystemAttribute
    {
        public string TargetType;
        public int LayerFieldID;
        public string MatchName;
        public string ColumnName;
        public string Name;
        public RPC_SystemAttributeTypeEnum Type;
        public string MatchedAttributeName;
    }

    /// <summary>
    /// Values start at 1, so a default 0 in an RPC_SystemAttribute.Type field matches no named
    /// member.
    /// </summary>
    public enum RPC_SystemAttributeTypeEnum
    {
        RoomName = 1,
        RoomNumber = 2,
        RoomCategory = 3,
        RoomSubCategory = 4,
        RoomUser = 5,
        RoomSubUser = 6
    }
}
