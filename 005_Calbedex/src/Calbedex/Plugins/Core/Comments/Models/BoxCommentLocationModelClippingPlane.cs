/*
 * Holds one clipping plane of a saved view as two Vector3D values, a location and a direction,
 * each stored and returned as given; nothing normalizes the direction or checks that either value
 * is set.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelClippingPlane
    {
        private Vector3D location;
        private Vector3D direction;

        public Vector3D Location
        {
            get
            {
                return this.location;
            }

            set
            {
                this.location = value;
            }
        }

        public Vector3D Direction
        {
            get
            {
                return this.direction;
            }

            set
            {
                this.direction = value;
            }
        }
    }
}
