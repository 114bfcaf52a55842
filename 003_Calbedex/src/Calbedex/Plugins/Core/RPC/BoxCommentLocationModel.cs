/*
 * Describes a saved model view for a comment: camera position, orientation and projection,
 * clipping planes, selected, colored and peeling components, and building context. All four
 * classes are plain settable properties with no logic, so a view is only as consistent as the code
 * that fills it in. Components are identified by AuthoringToolID and IfcGuid, and selected and
 * peeling elements also carry a UniqueID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCommentLocationModel
    {
        public string Guid { get; set; }
        public PostLocationImage Snapshot { get; set; }
        public string SnapshotCachePath { get; set; }
        /// <summary>
        /// Nullable, so a missing index stays null rather than defaulting to 0.
        /// </summary>
        public int? Index { get; set; }
        public Vector3D ViewPoint { get; set; }
        public Vector3D Direction { get; set; }
        public Vector3D UpVector { get; set; }
        [DataMember(IsRequired = false)]
        public double? AspectRatio { get; set; }
        /// <summary>
        /// Unlike AspectRatio and ViewToWorldScale, this is not nullable, so an unset value reads
        /// as 0.
        /// </summary>
        public double FieldOfView { get; set; }
        public double? ViewToWorldScale { get; set; }
        public CameraProjectionTypeEnum CameraProjectionType { get; set; }
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }
        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }
        /// <summary>
        /// Uses the same component type as SelectedElements, so both lists identify elements by the
        /// same fields.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }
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
        public Vector3D Location { get; set; }
        public Vector3D Direction { get; set; }
    }

    public class BoxCommentLocationModelColoring
    {
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }
        public string IfcGuid { get; set; }
        public string Color { get; set; }
    }

    public class BoxCommentLocationModelComponent
    {
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }
        public string IfcGuid { get; set; }
        public string UniqueID { get; set; }
    }
}
