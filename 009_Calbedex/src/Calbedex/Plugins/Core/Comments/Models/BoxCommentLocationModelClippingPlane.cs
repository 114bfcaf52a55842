namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>
    /// A clipping plane is given by a point on it plus a direction vector.
    /// </summary>
    internal class BoxCommentLocationModelClippingPlane
    {
        /// <summary>
        ///     <para>Location of the clipping Plane</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public Vector32 Location { get; set; }

        /// <summary>
        ///     <para>Direction of the clipping Plane</para>
        /// </summary>
        /// <remarks> v3.10.0.0</remarks>
        public Vector32 Direction { get; set; }
    }
}
