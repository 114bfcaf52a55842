/*
 * Records a comment's saved view: the camera pose and projection, clipping planes, selected,
 * coloured and peeled elements, a snapshot image, and building and branch context. The classes
 * hold data only; the three smaller classes are the list entries for planes, colourings and
 * element references.
 */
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
        /// Nullable, so null can mark a location without an index.
        /// </summary>
        public int? Index { get; set; }

        [DataMember(IsRequired = false)]
        public double? AspectRatio { get; set; }

        /// <summary>
        /// Not nullable, unlike AspectRatio and ViewToWorldScale, so an unset value reads as 0.
        /// </summary>
        public double FieldOfView { get; set; }

        public double? ViewToWorldScale { get; set; }

        public CameraProjectionTypeEnum CameraProjectionType { get; set; }

        public ExportOptions ViewPoint { get; set; }

        public ExportOptions Direction { get; set; }

        public ExportOptions UpVector { get; set; }

        /// <summary>
        /// Each list stays null unless a caller assigns it, so readers should check before
        /// iterating.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }

        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }

        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }

        /// <summary>
        /// Shares the element entry type with SelectedElements, so both lists identify elements the
        /// same way.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }

        public bool ElementsDefaultHidden { get; set; }

        /// <summary>
        /// A plain string; nothing in these classes limits how many component entries the lists
        /// hold.
        /// </summary>
        public string ExcessiveBCFComponentsMessage { get; set; }

        public int? BuildingID { get; set; }

        public int? BuildingBaseID { get; set; }

        [DataMember(IsRequired = false)]
        public string BranchName { get; set; }

        public ViewLocationState LocationState { get; set; }
    }


    public class BoxCommentLocationModelClippingPlane
    {
        public ExportOptions Location { get; set; }

        public ExportOptions Direction { get; set; }
    }

    /// <summary>
    /// Color is a plain string; no format is checked here.
    /// </summary>
    public class BoxCommentLocationModelColoring
    {
        [DataMember(IsRequired = false)]
        public string AuthoringToolID { get ; set ; }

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
