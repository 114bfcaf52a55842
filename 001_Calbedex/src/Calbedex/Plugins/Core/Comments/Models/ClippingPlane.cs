/*
 * Holds a clipping plane as two Vector3 values, a location and a direction.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    class ClippingPlane
    {
        public Vector3 Location;
        public Vector3 Direction;
    }
}
