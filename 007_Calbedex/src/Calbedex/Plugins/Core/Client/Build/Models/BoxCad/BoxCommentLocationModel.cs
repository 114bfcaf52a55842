/*
 * Plain data holders for a saved view location: a snapshot image, camera placement, clipping
 * planes and lists of components that are selected, colored or peeled, plus building and branch
 * context. The three smaller classes serve only as element types of the main model's lists, and no
 * member carries logic, so any property stays null or default unless a caller sets it.
 */
using Calbedex.Plugins.Core.Client.Build.Models.Publishing;
using Calbedex.Plugins.Core.Client.Interfaces;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class BoxCommentLocationModel
    {
        public string Guid { get; set; }

        public PostLocationImage Snapshot { get; set; }

        public string SnapshotCachePath { get; set; }

        /// <summary>
        /// Nullable, so an unset index stays distinct from an index of zero.
        /// </summary>
        public int? Index { get; set; }

        public ViewLocationVector ViewPoint { get; set; }

        public ViewLocationVector Direction { get; set; }

        public ViewLocationVector UpVector { get; set; }

        public double? AspectRatio { get; set; }

        /// <summary>
        /// Unlike the nullable AspectRatio and ViewToWorldScale, FieldOfView cannot be null and
        /// reads 0 when never assigned.
        /// </summary>
        public double FieldOfView { get; set; }

        public double? ViewToWorldScale { get; set; }

        public ViewLocationCameraProjectionType CameraProjectionType { get; set; }

        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }

        /// <summary>
        /// Selected and peeling elements share one component type, carrying an authoring-tool id,
        /// an IFC GUID and a unique id for each element.
        /// </summary>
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
        public ViewLocationVector Location { get; set; }

        public ViewLocationVector Direction { get; set; }
    }

    internal class BoxCommentLocationModelColoring
    {
        public string AuthoringToolId { get; set; }

        public string IfcGuid { get; set; }

        /// <summary>
        /// Kept as a plain string; no color format is checked here.
        /// </summary>
        public string Color { get; set; }
    }

    internal class BoxCommentLocationModelComponent
    {
        public string AuthoringToolId { get; set; }

        public string IfcGuid { get; set; }

        public string UniqueId { get; set; }
    }
}
