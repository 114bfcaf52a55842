/*
 * Holds one clipping plane as two Point3D values, a location and a direction, each read and
 * written directly with no validation or normalization.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

internal class BoxCommentLocationModelClippingPlane
{
    private Point3D location;
    private Point3D direction;
    public Point3D Location {
        get {
            var result = location;
            return result;
        }
        set => location = value;
    }
    public Point3D Direction
    {
        get {
            var result = direction;
            return result;
        }
        set => direction = value;
    }
}
