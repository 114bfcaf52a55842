/*
 * Holds the view state stored with a comment: the camera pose, projection settings, clipping
 * planes, per-element selection, colouring and peeling lists, and building and branch identifiers.
 * All four classes are plain mutable carriers with no logic, and each property reads or writes its
 * backing field directly, with no validation or copying. The three smaller classes describe list
 * entries: a plane given by a location and a direction, a colouring entry that pairs element
 * identifiers with a colour string, and a component identified by three strings. Nullable numbers
 * can be absent, which is distinct from zero, and every list stays null until a caller assigns
 * one.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCommentLocationModel
    {
        private string guid;

        /// <summary>
        /// Snapshot and SnapshotCachePath are independent fields, and nothing here keeps the image
        /// and its cache path consistent.
        /// </summary>
        private PostLocationImage snapshot;

        private string snapshotCachePath;

        /// <summary>
        /// Nullable, so an unset index stays null rather than reading as 0.
        /// </summary>
        private System.Nullable<int> index;

        /// <summary>
        /// ViewPoint, Direction and UpVector are stored exactly as given; nothing here normalises
        /// them or checks that they are perpendicular, so consistency is up to whoever fills them.
        /// </summary>
        private RpcVector viewPoint;

        private RpcVector direction;

        private RpcVector upVector;

        private System.Nullable<double> aspectRatio;

        /// <summary>
        /// Unlike aspectRatio and viewToWorldScale, this field is not nullable, so a model that
        /// never sets it reports 0 and cannot be told apart from an explicit 0.
        /// </summary>
        private double fieldOfView;

        private System.Nullable<double> viewToWorldScale;

        private CameraProjectionTypeEnum cameraProjectionType;

        /// <summary>
        /// None of the four lists is initialised, so readers must handle null as well as empty.
        /// </summary>
        private System.Collections.Generic.List<BoxCommentLocationModelClippingPlane> clippingPlanes;

        private System.Collections.Generic.List<BoxCommentLocationModelComponent> selectedElements;

        private System.Collections.Generic.List<BoxCommentLocationModelColoring> colorMappings;

        private System.Collections.Generic.List<BoxCommentLocationModelComponent> peelingElements;

        /// <summary>
        /// Defaults to false when never assigned.
        /// </summary>
        private bool elementsDefaultHidden;

        private string excessiveBcfComponentsMessage;

        private System.Nullable<int> buildingId;

        private System.Nullable<int> buildingBaseId;

        private string branchName;

        private ViewLocationState locationState;

        public string Guid { get => guid; set => guid = value; }

        public PostLocationImage Snapshot { get => snapshot; set => snapshot = value; }

        public string SnapshotCachePath { get => snapshotCachePath; set => snapshotCachePath = value; }

        public System.Nullable<int> Index { get => index; set => index = value; }

        public RpcVector ViewPoint { get => viewPoint; set => viewPoint = value; }

        public RpcVector Direction { get => direction; set => direction = value; }

        public RpcVector UpVector { get => upVector; set => upVector = value; }

        /// <summary>
        /// IsRequired = false lets a serializer that honours this attribute accept data in which
        /// the member is missing.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<double> AspectRatio { get => aspectRatio; set => aspectRatio = value; }

        public double FieldOfView { get => fieldOfView; set => fieldOfView = value; }

        public System.Nullable<double> ViewToWorldScale { get => viewToWorldScale; set => viewToWorldScale = value; }

        public Calbedex.Plugins.Core.RPC.CameraProjectionTypeEnum CameraProjectionType { get => cameraProjectionType; set => cameraProjectionType = value; }

        /// <summary>
        /// The setter stores the list reference it receives, so later changes to that list through
        /// the caller's reference show up here too.
        /// </summary>
        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCommentLocationModelClippingPlane> ClippingPlanes { get => clippingPlanes; set => clippingPlanes = value; }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCommentLocationModelComponent> SelectedElements { get => selectedElements; set => selectedElements = value; }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCommentLocationModelColoring> ColorMappings { get => colorMappings; set => colorMappings = value; }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCommentLocationModelComponent> PeelingElements { get => peelingElements; set => peelingElements = value; }

        public bool ElementsDefaultHidden { get => elementsDefaultHidden; set => elementsDefaultHidden = value; }

        public string ExcessiveBCFComponentsMessage { get => excessiveBcfComponentsMessage; set => excessiveBcfComponentsMessage = value; }

        public System.Nullable<int> BuildingID { get => buildingId; set => buildingId = value; }

        public System.Nullable<int> BuildingBaseID { get => buildingBaseId; set => buildingBaseId = value; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string BranchName { get => branchName; set => branchName = value; }

        public Calbedex.Plugins.Core.RPC.ViewLocationState LocationState { get => locationState; set => locationState = value; }
    }

    /// <summary>
    /// A single clipping plane, described by a point on it and a direction vector.
    /// </summary>
    public class BoxCommentLocationModelClippingPlane
    {
        private RpcVector location;

        private RpcVector direction;

        public RpcVector Location { get => location; set => location = value; }

        public RpcVector Direction { get => direction; set => direction = value; }
    }

    /// <summary>
    /// Maps an element, named by its identifiers, to a colour kept as a raw string that is not
    /// parsed here.
    /// </summary>
    public class BoxCommentLocationModelColoring
    {
        private string authoringToolId;

        private string ifcGuid;

        private string color;

        /// <summary>
        /// In this class only AuthoringToolID carries the DataMember attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string AuthoringToolID { get => authoringToolId; set => authoringToolId = value; }

        public string IfcGuid { get => ifcGuid; set => ifcGuid = value; }

        public string Color { get => color; set => color = value; }
    }

    /// <summary>
    /// SelectedElements and PeelingElements both use this type to name an element by up to three
    /// string identifiers.
    /// </summary>
    public class BoxCommentLocationModelComponent
    {
        private string authoringToolId;

        private string ifcGuid;

        private string uniqueId;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string AuthoringToolID { get => authoringToolId; set => authoringToolId = value; }

        public string IfcGuid { get => ifcGuid; set => ifcGuid = value; }

        public string UniqueID { get => uniqueId; set => uniqueId = value; }
    }
}
