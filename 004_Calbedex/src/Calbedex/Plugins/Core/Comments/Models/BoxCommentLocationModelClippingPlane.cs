/*
 * Describes one clipping plane as a location point plus a direction vector.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    class BoxCommentLocationModelClippingPlane
    {
        public Vector3 Location { get; set; }
        public Vector3 Direction { get; set; }
    }
}
