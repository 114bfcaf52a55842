/*
 * Plain data holder for one saved view location on a comment: camera placement and projection,
 * clipping planes, element selection, coloring and peeling lists, a snapshot image, and building
 * and branch identifiers. Every member is an unvalidated auto-property that callers fill and read
 * directly.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModel
    {
        public string Guid
        {
            get;
            set;
        }

        public PostLocationImage Snapshot
        {
            get;
            set;
        }

        public string SnapshotCachePath
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a location can carry no index at all, and null stays distinct from zero.
        /// </summary>
        public int? Index
        {
            get;
            set;
        }

        public Vector3D ViewPoint
        {
            get;
            set;
        }

        public Vector3D Direction
        {
            get;
            set;
        }

        public Vector3D UpVector
        {
            get;
            set;
        }

        /// <summary>
        /// AspectRatio and ViewToWorldScale are nullable, but FieldOfView is a plain double that
        /// reads as 0 when never set.
        /// </summary>
        public double? AspectRatio
        {
            get;
            set;
        }

        public double FieldOfView
        {
            get;
            set;
        }

        public double? ViewToWorldScale
        {
            get;
            set;
        }

        public ProjectionKind CameraProjectionType
        {
            get;
            set;
        }

        /// <summary>
        /// Has no initializer, so this list and the three below stay null, not empty, until
        /// assigned; check before iterating.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes
        {
            get;
            set;
        }

        public List<BoxCommentLocationModelComponent> SelectedElements
        {
            get;
            set;
        }

        public List<BoxCommentLocationModelColoring> ColorMappings
        {
            get;
            set;
        }

        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get;
            set;
        }

        public bool ElementsDefaultHidden
        {
            get;
            set;
        }

        public string ExcessiveBcfComponentsMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Both building identifiers are nullable and can be missing independently of each other.
        /// </summary>
        public EntityId? BuildingID
        {
            get;
            set;
        }

        public EntityId? BuildingBaseID
        {
            get;
            set;
        }

        public string BranchName
        {
            get;
            set;
        }

        public ViewLocationState LocationState
        {
            get;
            set;
        }
    }
}
