/*
 * Pairs two Point3D values, Location and Direction, as a plain mutable record;
 * BoxCommentLocationModel keeps a list of these in ClippingPlanes. Nothing normalizes Direction or
 * checks it against a zero vector.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class BoxCommentLocationModelClippingPlane
    {
        private Point3D _location;

        private Point3D _direction;

        public Point3D Location
        {
            get
            {
                return this._location;
            }
            set
            {
                this._location = value;
            }
        }

        public Point3D Direction
        {
            get
            {
                return this._direction;
            }
            set
            {
                this._direction = value;
            }
        }
    }
}
