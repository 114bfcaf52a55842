/*
 * Holds the saved view state of one comment location as plain mutable properties with no
 * behaviour: a camera pose, an optional snapshot image, clipping planes, and lists of selected,
 * coloured and peeled components. The three small classes below are the element types of those
 * lists. Components and colourings are each identified by an authoring-tool ID and an IFC GUID,
 * and components also carry a unique ID.
 */
using Calbedex.Plugins.Core.Client.Shared.Enums;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModel
    {
        public string Guid { get; set; }
        public PostLocationImage Snapshot { get; set; }
        public string SnapshotCachePath { get; set; }
        /// <summary>
        /// The nullable members (Index, AspectRatio, ViewToWorldScale and both building IDs) can
        /// stay unset when a location lacks them.
        /// </summary>
        public int? Index { get; set; }
        public Vector32 ViewPoint { get; set; }
        public Vector32 Direction { get; set; }
        public Vector32 UpVector { get; set; }
        public double FieldOfView { get; set; }
        public double? AspectRatio { get; set; }
        public double? ViewToWorldScale { get; set; }
        public ProjectionType CameraProjectionType { get; set; }
        /// <summary>
        /// None of these lists has an initialiser, so each stays null until a caller assigns it.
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

    internal class BoxCommentLocationModelClippingPlane
    {
        public Vector32 Location { get; set; }
        public Vector32 Direction { get; set; }
    }

    internal class BoxCommentLocationModelColoring
    {
        public string AuthoringToolID { get; set; }
        public string IfcGuid { get; set; }
        public string Color { get; set; }
    }

    internal class BoxCommentLocationModelComponent
    {
        public string AuthoringToolID { get; set; }
        public string IfcGuid { get; set; }
        public string UniqueID { get; set; }
    }
}
