using System;
using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;


using System.Xml.Serialization;

using Calbedex.Plugins.Core.Client.Build.Control;
using Calbedex.Plugins.Core.Client.Shared.Api;
using Calbedex.Plugins.Core.Client.Shared.Models;


namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad {
    /// <summary>
    /// Camera state, markup and target ids for one comment location. Field names must match
    /// IO.Core.LocationPostModel, so renaming a property here without renaming it there breaks the
    /// mapping between the two.
    /// </summary>
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "PropertyCanBeMadeInitOnly.Global")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    internal class BoxCommentLocationModel
    {
        #region Check IO.Core.LocationPostModel  member names when updating fields

        /// <summary>
        ///     Gets or sets the location GUID, if it exists.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        ///     Gets or sets the location snapshot.
        /// </summary>
        public PostLocationImage Snapshot { get; set; }

        /// <summary>
        /// Local file path of a cached copy of the snapshot, kept apart from Snapshot itself. It
        /// sits inside the region mirrored by IO.Core.LocationPostModel, so renaming it has the
        /// same effect as renaming any other field there.
        /// </summary>
        public string SnapshotCachePath { get; set; }

        /// <summary>
        ///     Gets or sets the location index.
        /// </summary>
        public int? Index { get; set; }

        /// <summary>
        ///     Gets or sets the view point.
        /// </summary>
        public Point3D ViewPoint { get; set; }

        /// <summary>
        ///     Gets or sets the direction.
        /// </summary>
        public Point3D Direction { get; set; }

        /// <summary>
        ///     Gets or sets the up vector.
        /// </summary>
        public Point3D UpVector { get; set; }

        /// <summary>
        ///     Gets or sets the aspect ratio.
        /// </summary>
        public double? AspectRatio { get; set; }

        /// <summary>
        ///     Gets or sets the field of view.
        /// </summary>
        public double FieldOfView { get; set; }

        /// <summary>
        ///     View to world scale
        /// </summary>
        public double? ViewToWorldScale { get; set; }

        /// <summary>
        ///     Gets or sets CameraProjectionType.
        /// </summary>
        public ViewerView.eCameraProjectionType CameraProjectionType { get; set; }

        /// <summary>
        ///     Gets or sets the clipping planes.
        /// </summary>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }

        /// <summary>
        /// Selected elements.
        /// </summary>
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }

        /// <summary>
        /// Component coloring.
        /// </summary>
        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }

        /// <summary>
        /// Peeling elements.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }

        /// <summary>
        /// Default visibility of elements.
        /// </summary>
        public bool ElementsDefaultHidden { get; set; }

        /// <summary>
        /// Create comment that is inclusive.
        /// </summary>
        public string ExcessiveBcfComponentsMessage { get; set; }

        /// <summary>
        /// CCess building id.
        /// </summary>
        public int? BuildingId { get; set; }

        /// <summary>
        /// Gets the building Base ID for a Building Base branch created from the Box CAD Toolbar.
        /// </summary>
        public int? BuildingBaseId { get; set; }

        /// <summary>
        /// Gets/sets the branch name for model and branch control. Used when uploading comments to BCF to avoid capital letters in the branch name.
        /// </summary>
        public string BranchName { get; set; }

        /// <summary>
        /// State of the location when the comment was created.
        /// </summary>
        public ViewLocationState LocationState { get; set; }

        #endregion
    }

    /// <summary>
    /// Field names mirror IO.Core.ClippingPlaneModel and must be kept in step with it when either
    /// side changes.
    /// </summary>
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "PropertyCanBeMadeInitOnly.Global")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    internal class BoxCommentLocationModelClippingPlane
    {
        #region Check IO.Core.ClippingPlaneModel member names when updating fields

        /// <summary>
        /// A point on the plane, in the same coordinate space as ViewPoint.
        /// </summary>
        public Point3D Location { get; set; }

        /// <summary>
        /// Plane direction, given as a Point3D rather than a separate vector type.
        /// </summary>
        public Point3D Direction { get; set; }

        #endregion
    }


    /// <summary>
    /// One colour override for a component. Field names mirror IO.Core.ComponentColoringModel.
    /// </summary>
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "PropertyCanBeMadeInitOnly.Global")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    internal class BoxCommentLocationModelColoring
    {
        #region Check IO.Core.ComponentColoringModel  member names when updating fields

        /// <summary>
        /// Either this id or IfcGuid can identify the component, and both may be set.
        /// </summary>
        public string AuthoringToolId { get; set; }

        public string IfcGuid { get; set; }

        /// <summary>
        /// Colour kept as a string. Its format is not checked here.
        /// </summary>
        public string Color { get; set; }

        #endregion
    }

    /// <summary>
    /// Component reference used for both SelectedElements and PeelingElements, so a change here
    /// affects both lists. Field names mirror IO.Core.BCFComponentLocationModel.
    /// </summary>
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "PropertyCanBeMadeInitOnly.Global")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    internal class BoxCommentLocationModelComponent
    {
        #region Check IO.Core.BCFComponentLocationModel member names when updating fields

        /// <summary>
        /// Three separate id forms are kept so the same component can be matched by whichever one
        /// the receiving side uses.
        /// </summary>
        public string AuthoringToolId { get; set; }

        public string IfcGuid { get; set; }

        public string UniqueId { get; set; }

        #endregion
    }


    /// <summary>
    /// Metadata for files to upload.
    /// </summary>
    internal class BoxUploadMetaData
    {
        /// <summary>
        /// File name and relative path of files.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Calbedex master Id used for getting revions.
        /// </summary>
        public EntityId? MasterID { get; set; }

        /// <summary>
        /// Id of area/model file.
        /// </summary>
        public EntityId? AreaFileID { get; set; }

        /// <summary>
        /// id of model folder
        /// </summary>
        public EntityId? FolderID { get; set; }

        /// <summary>
        /// Additional properties you want to set when uploading.
        /// </summary>
        public List<KeyValueRpc_IdString> Properties { get; set; }

        /// <summary>
        /// Status code/file revision used for findind revions (OBS you may need GetStatusCodes() to get relevant Id based on the string you which to use)
        /// </summary>
        public EntityId? StatusCodeID { get; set; }

        /// <summary>
        /// Path where upload report is exported.
        /// </summary>
        public string DbePdfFilePath { get; set; }

        /// <summary>
        /// Used to determine if pluign has permission to upload files to a folder with the unique box id.
        /// </summary>
        public EntityId? UploadLogID { get; set; }

        /// <summary>
        /// Nullable like the other ids, so null means no package was selected.
        /// </summary>
        public EntityId? SelectedPackageID { get; set; }
    }

    /// <summary>
    /// Used for location image.
    /// </summary>
    internal class PostLocationImage
    {
        /// <summary>
        /// Key/value pairs sent with the image. Null and empty are both possible because nothing
        /// here initialises the list.
        /// </summary>
        public List<KeyValueStringString> Metadata { get; set; }

        /// <summary>
        /// Raw image bytes. They are held in memory for the whole life of the model.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Image type sent together with Data. It is not inferred from FileName.
        /// </summary>
        public PostLocationImageTypeRpc_Id Type { get; set; }

        /// <summary>
        /// Name given to the image. It is independent of Type, so the extension and the type can
        /// disagree.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Stores GUID while building client model.
        /// GUID is used when creating location images when adding the comment.
        /// </summary>
        public string BinaryStoreGuid { get; set; }
    }
}
