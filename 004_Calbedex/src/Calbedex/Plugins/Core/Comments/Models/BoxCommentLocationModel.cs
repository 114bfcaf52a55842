/*
 * Holds one saved view location for a comment. This covers the camera pose, projection type and
 * optional aspect ratio and scale, plus clipping planes and the selected, coloured and peeled
 * elements. It also carries a snapshot image with its cache path and the building, branch and
 * location-state context. It is a plain property bag with no logic.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    class BoxCommentLocationModel
    {
        public string Guid { get; set; }
        public PostLocationImage Snapshot { get; set; }
        public string SnapshotCachePath { get; set; }
        public int? Index { get; set; }
        public Vector3 ViewPoint { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 UpVector { get; set; }
        public double? AspectRatio { get; set; }
        public double FieldOfView { get; set; }
        public double? ViewToWorldScale { get; set; }
        public CameraProjectionType CameraProjectionType { get; set; }
        /// <summary>
        /// None of the list properties has an initializer, so each stays null until assigned and
        /// readers must allow for that.
        /// </summary>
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
