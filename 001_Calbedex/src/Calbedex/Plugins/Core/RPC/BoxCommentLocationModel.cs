/*
 * Plain data holders with no logic that describe a saved camera viewpoint (position, direction, up
 * vector, projection, clipping planes, selected, peeled and coloured elements) and the metadata
 * that goes with a file upload. Nothing here validates values, and every list property starts as
 * null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCommentLocationModel
    {
        public string Guid { get; set; }
        public PostLocationImage Snapshot { get; set; }
        public string SnapshotCachePath { get; set; }
        /// <summary>
        /// Nullable, so an unset index stays distinguishable from a real index of 0.
        /// </summary>
        public int? Index { get; set; }
        public Vector3 ViewPoint { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 UpVector { get; set; }
        /// <summary>
        /// Nullable and marked as not required, so data without an aspect ratio leaves it null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? AspectRatio { get; set; }
        /// <summary>
        /// Not nullable, so a missing field of view reads as 0.0.
        /// </summary>
        public double FieldOfView { get; set; }
        public double? ViewToWorldScale { get; set; }
        public CameraProjectionTypeEnum CameraProjectionType { get; set; }
        /// <summary>
        /// Null until assigned, so readers must check before iterating.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }
        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }
        /// <summary>
        /// Uses the same component shape as SelectedElements.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }
        /// <summary>
        /// Defaults to false when never set.
        /// </summary>
        public bool ElementsDefaultHidden { get; set; }
        public string ExcessiveBCFComponentsMessage { get; set; }
        public int? BuildingID { get; set; }
        public int? BuildingBaseID { get; set; }
        [DataMember(IsRequired = false)]
        public string BranchName { get; set; }
        public ViewLocationState LocationState { get; set; }
    }

    public class BoxCommentLocationModelClippingPlane
    {
        public Vector3 Location { get; set; }
        public Vector3 Direction { get; set; }
    }

    public class BoxCommentLocationModelColoring
    {
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }

        public string IfcGuid { get; set; }
        /// <summary>
        /// Free-form string whose colour format is not checked here.
        /// </summary>
        public string Color { get; set; }
    }

    public class BoxCommentLocationModelComponent
    {
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }
        public string IfcGuid { get; set; }
        public string UniqueID { get; set; }
    }

    public class BoxUploadMetaData
    {
        public string Filename { get; set; }
        /// <summary>
        /// The nullable form requires LongKey to be a value type, and null means no ID was given.
        /// </summary>
        public LongKey? MasterID { get; set; }
        [DataMember(IsRequired = false)]
        public LongKey? AreaFileID { get; set; }
        public LongKey? FolderID { get; set; }
        public List<KeyValueRPC_IDString> Properties { get; set; }
        [DataMember(IsRequired = false)]
        public LongKey? StatusCodeID { get; set; }
        [DataMember(IsRequired = false)]
        public string DbePdfFilePath { get; set; }
        [DataMember(IsRequired = false)]
        public LongKey? UploadLogID { get; set; }
        [DataMember(IsRequired = false)]
        public LongKey? SelectedPackageID { get; set; }
    }
}
