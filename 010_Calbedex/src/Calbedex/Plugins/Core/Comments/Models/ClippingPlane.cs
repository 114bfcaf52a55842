/*
 * Describes a clipping plane by a Point3 location and a Point3 direction.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class ClippingPlane
    {
        public Point3 Location;
        public Point3 Direction;
    }
}
