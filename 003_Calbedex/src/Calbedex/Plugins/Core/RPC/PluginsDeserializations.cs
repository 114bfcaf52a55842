/*
 * Plain property-bag types exchanged with the plugin RPC layer: a user's project settings and
 * access flags, the user's last opened project, validation messages, an image upload and a
 * file-name check request. They link to other types only through KeyValueStringString and
 * KeyValueShared lists and hold no logic, so every rule about their contents lies with the code
 * that fills and reads them. Nullable ID fields let a missing value stay distinct from zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
namespace Calbedex.Plugins.Core.RPC
{
    public class PluginProjectSetting
    {
        public string ProjectName { get; set; }
        public EntityId? ProjectID { get; set; }
        public int? SiteRightID { get; set; }
        public int? SiteID { get; set; }
        public List<CADModulesEnum> CADRights { get; set; }
        public List<ApplicationTypeEnum> ApplicationType { get; set; }
        public bool IsFavorited { get; set; }
        public string PhotoURL { get; set; }
        public bool IsBlocked { get; set; }

        /// <summary>
        /// Starts false when the object is built in code, as HasFolderAccess does; the other
        /// optional members get no initializer.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool MFARequired { get; set; } = false;

        [DataMember(IsRequired = false)]
        public FieldLevelEnum FieldLevel { get; set; }

        [DataMember(IsRequired = false)]
        public BoxLevelEnum BoxLevel { get; set; }

        [DataMember(IsRequired = false)]
        public bool HasFolderAccess { get; set; } = false;
    }
    public class PluginUserData
    {
        public EntityId? LatestProjectID { get; set; }
        public DateTime? LastLogProjectOpen { get; set; }
    }
    public class ValidationResult
    {
        public List<string> errors { get; set; }
        public List<string> warnings { get; set; }
        /// <summary>
        /// Marked optional, these add a single summary error and per-file message lists on top of
        /// the flat errors and warnings lists.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string overAllError { get; set; }
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToError { get; set; }
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDToWarnings { get; set; }
        [DataMember(IsRequired = false)]
        public List<KeyValueStringString> fileGUIDServerError { get; set; }
    }
    public class PostLocationImage
    {
        public List<KeyValueShared> Metadata { get; set; }
        /// <summary>
        /// The whole image is carried in memory as one byte array; BinaryStoreGuid below is a
        /// separate optional string.
        /// </summary>
        public byte[] Data { get; set; }
        public LocationImageTypeEnum Type { get; set; }
        public string FileName { get; set; }

        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get; set; }
    }
    public class ValidateFileNameData
    {
        public string FileName { get; set; }
        public String GUID { get; set; }
        /// <summary>
        /// FolderID is a 64-bit long, unlike the int site IDs in PluginProjectSetting.
        /// </summary>
        public long FolderID { get; set; }
    }
}
