/*
 * Holds one clipping plane as a location vector and a direction vector.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelClippingPlane
    {
        public Vector3D Location
        {
            get;
            set;
        }

        public Vector3D Direction
        {
            get;
            set;
        }
    }
}
