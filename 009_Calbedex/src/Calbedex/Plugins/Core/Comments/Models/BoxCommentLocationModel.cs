using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    ///     Represents parameters that enables a comment to be shown on a certain location in the browser.
    /// </summary>
    internal class BoxCommentLocationModel
    {
        /// <summary>
        ///     <para>Guid of model view within Arcmodel checkpoint</para>
        /// </summary>
        /// <remarks>v3.10.0.0</remarks>
        public string Guid { get; set; }

        /// <summary>
        ///     <para>A snapshot is an image of the current view that is uploaded with the comment </para>
        /// </summary>
        /// <remarks>v3.10.0.0</remarks>
        public PostLocationImage Snapshot { get; set; }

        /// <summary>
        ///     <para>
        ///         Cache path of the snapshot image that is uploaded with the comment, this is only relevant for autocad
        ///         plugin.
        ///     </para>
        /// </summary>
        /// <remarks>v3.10.0.0</remarks>
        public string SnapshotCachePath { get; set; }

        /// <summary>
        ///     <para> The comment's index in the GET Comments Endpoint response, at the time it was retrieved</para>
        /// </summary>
        /// <remarks>v3.10.0.0</remarks>
        public int? Index { get; set; } = null;


        /// <summary>
        ///     <para> point of view of the camera </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public Vector32 ViewPoint { get; set; }

        /// <summary>
        ///     <para> direction of the camera </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public Vector32 Direction { get; set; }

        /// <summary>
        ///     <para> up vector of the camera </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public Vector32 UpVector { get; set; }


        /// <summary>
        ///     <para> optional ratio between the camera's horizontal and vertical size </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public double? AspectRatio { get; set; }

        /// <summary>
        ///     <para> the camera's field of view </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public double FieldOfView { get; set; }

        /// <summary>
        ///     <para> optional view to world scale of the camera </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public double? ViewToWorldScale { get; set; }

        /// <summary>
        ///     <para> camera projection type</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public CameraProjection CameraProjectionType { get; set; }


        /// <summary>
        ///     <para> list of the clippingplanes in the view, based on the PostViewClippingPlane class </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes { get; set; }

        /// <summary>
        ///     <para> list of the components that are selected based on the PostViewComponent class </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public List<BoxCommentLocationModelComponent> SelectedElements { get; set; }

        /// <summary>
        ///     <para> list of the coloring mappings in the view, based on the PostViewColoring class </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public List<BoxCommentLocationModelColoring> ColorMappings { get; set; }

        /// <summary>
        ///     <para> list of the components hidden in the view, based on the PostViewComponent class </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; set; }

        /// <summary>
        ///     <para> based on the PostViewComponent class </para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public bool ElementsDefaultHidden { get; set; }

        /// <summary>
        ///     <para> message that informs the user of any excess Viewer's visibility/selection/coloring components</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public string ExcessiveBcfComponentsMessage { get; set; }


        /// <summary>
        ///     <para>BimID for Building</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public Identifier2? BuildingID { get; set; }

        /// <summary>
        ///     <para>Landing BimID for Building</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public Identifier2? BuildingBaseID { get; set; }

        /// <summary>
        ///     <para>Branch Name</para>
        /// </summary>
        public string BranchName { get; set; }

        /// <summary>
        ///     <para>Location State</para>
        /// </summary>
        public ViewLocationState LocationState { get; set; }
    }
}
