/*
 * Holds a saved viewing location for a comment: the camera position, direction, up vector,
 * projection and scale; clipping planes; selected, colored and peeled elements; an optional
 * snapshot; and the building and branch it belongs to. It is plain data with no logic, and
 * ClashResultModel keeps a list of these for each clash.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModel
    {
        public string Guid { get; set; }

        public PostLocationImage Snapshot { get; set; }

        public string SnapshotCachePath { get; set; }

        /// <summary>
        /// Index, AspectRatio and ViewToWorldScale are nullable so they can be absent, while
        /// FieldOfView is a plain double that reads as zero when it is never set.
        /// </summary>
        public int? Index { get; set; }

        public Point3D ViewPoint { get; set; }

        public Point3D Direction { get; set; }

        public Point3D UpVector { get; set; }

        public double? AspectRatio { get; set; }

        public double FieldOfView { get; set; }

        public double? ViewToWorldScale { get; set; }

        public CameraProjection CameraProjectionType { get; set; }

        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }

        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }

        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }

        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }

        public bool ElementsDefaultHidden { get; set; }

        public string ExcessiveBcfComponentsMessage { get; set; }

        public EntityId? BuildingID { get; set; }

        public EntityId? BuildingBaseID { get; set; }

        public string BranchName { get; set; }

        public ViewLocationState LocationState { get; set; }
    }
}
