/*
 * Describes one clipping plane as a point and a direction, both stored as Point3D.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelClippingPlane
    {
        public Point3D Location { get; set; }
        public Point3D Direction { get; set; }
    }
}
