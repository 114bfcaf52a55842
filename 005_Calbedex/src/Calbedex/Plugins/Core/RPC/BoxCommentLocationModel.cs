/*
 * Plain property containers describe a saved viewpoint for a comment: camera position, orientation
 * and projection, plus clipping planes, selected, colored and peeled elements, and building and
 * branch identifiers. The main model holds lists of the three small classes below, none of which
 * carry behavior, and its nullable members let an unset value be told apart from zero.
 */
using Calbedex.Plugins.Core.RPC;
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
        public int? Index { get; set; }
        /// <summary>
        /// ViewPoint, Direction and UpVector together fix the camera's position and orientation,
        /// and all three use the same Point type.
        /// </summary>
        public Point ViewPoint { get; set; }
        public Point Direction { get; set; }
        public Point UpVector { get; set; }

        [DataMember(IsRequired = false)]
        public double? AspectRatio { get; set; }
        public double FieldOfView { get; set; }
        public double? ViewToWorldScale { get; set; }
        public CameraProjectionTypeEnum CameraProjectionType { get; set; }

        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }
        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }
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
        /// <summary>
        /// Each clipping plane is defined by a point on it and a direction, both held as Point
        /// values.
        /// </summary>
        public Point Location { get; set; }
        public Point Direction { get; set; }
    }

    public class BoxCommentLocationModelColoring
    {
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get; set; }
        /// <summary>
        /// An element can be matched by its authoring-tool ID, its IFC GUID, or both, and its color
        /// is kept as text.
        /// </summary>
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
