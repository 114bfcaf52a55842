/*
 * Plain data holders with no behavior of their own: a comment's saved view, made of camera values,
 * clipping planes, element selections, color mappings and a snapshot image, plus the metadata for
 * an upload. None of the properties has an initializer, so every list and reference stays null and
 * every value-typed number stays zero until a caller sets it.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class BoxCommentLocationModel
    {
        public string Guid { get; set; }
        public PostLocationImage Snapshot { get; set; }
        public string SnapshotCachePath { get; set; }
        /// <summary>
        /// Nullable, so a missing position stays distinct from zero; AspectRatio and
        /// ViewToWorldScale follow the same rule, while FieldOfView is a plain double and reads 0
        /// when unset.
        /// </summary>
        public int? Index { get; set; }
        public BcfVector3D ViewPoint { get; set; }
        public BcfVector3D Direction { get; set; }
        public BcfVector3D UpVector { get; set; }
        public double? AspectRatio { get; set; }
        public double FieldOfView { get; set; }
        public double? ViewToWorldScale { get; set; }
        public CameraProjectionType CameraProjectionType { get; set; }
        /// <summary>
        /// Null until assigned, not empty, so readers must check before iterating; the same holds
        /// for the other three lists.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }
        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }
        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }
        public bool ElementsDefaultHidden { get; set; }
        public string ExcessiveBcfComponentsMessage { get; set; }

        public int? BuildingId { get; set; }
        public int? BuildingBaseId { get; set; }
        public string BranchName { get; set; }
        public ViewLocationState LocationState { get; set; }
    }

    internal class BoxCommentLocationModelClippingPlane
    {
        public BcfVector3D Location { get; set; }
        public BcfVector3D Direction { get; set; }
    }

    internal class BoxCommentLocationModelColoring
    {
        public string AuthoringToolId { get; set; }
        public string IfcGuid { get; set; }
        public string Color { get; set; }
    }

    /// <summary>
    /// Identifies one element by up to three independent ids, any of which may be null.
    /// </summary>
    internal class BoxCommentLocationModelComponent
    {
        public string AuthoringToolId { get; set; }
        public string IfcGuid { get; set; }
        public string UniqueId { get; set; }
    }

    internal class BoxUploadMetaData
    {
        public string Filename { get; set; }
        public BoxId? MasterID { get; set; }
        public BoxId? AreaFileID { get; set; }
        public BoxId? StatusCodeID { get; set; }
        public BoxId? FolderID { get; set; }
        public List<KeyValueRpc_IdString> Properties { get; set; }
        public string DbePdfFilePath { get; set; }
        public BoxId? UploadLogID { get; set; }
        public BoxId? SelectedPackageID { get; set; }

    }

    internal class PostLocationImage
    {

        public List<KeyValueStringString> Metadata { get; set; }
        /// <summary>
        /// Raw image bytes; Type tells the format they are encoded in.
        /// </summary>
        public byte[] Data { get; set; }
        public ImageFormatType Type { get; set; }
        public string FileName { get; set; }
        public string BinaryStoreGuid { get; set; }
    }
}
