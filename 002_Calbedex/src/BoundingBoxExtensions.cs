/*
 * Converts axis-aligned boxes in both directions between the Aabb3D model and two AppAABB types,
 * one from App.Cad.Api and one nested in CadModelClient. Each conversion copies the six min and
 * max bounds unchanged and does not check that a minimum lies below its maximum. A null input
 * gives null instead of throwing.
 */
using App.Cad.Api;
using App.Models;

internal static class BoundingBoxExtensions
{
    public static Aabb3D ToBoundingBox(this AppAABB boundingBox)
    {
        if (boundingBox == null)
        {
            return null;
        }
        Aabb3D box = new Aabb3D();
        box.SetXMin(boundingBox.XMin);
        box.SetXMax(boundingBox.XMax);
        box.SetYMin(boundingBox.YMin);
        box.SetYMax(boundingBox.YMax);
        box.SetZMin(boundingBox.ZMin);
        box.SetZMax(boundingBox.ZMax);
        return box;
    }

    /// <summary>
    /// Same copy as the overload above, for the AppAABB nested in CadModelClient; C# picks the
    /// overload from the argument's static type.
    /// </summary>
    public static Aabb3D ToBoundingBox(this CadModelClient.AppAABB boundingBox)
    {
        if (boundingBox == null)
        {
            return null;
        }
        Aabb3D box = new Aabb3D();
        box.SetXMin(boundingBox.XMin);
        box.SetXMax(boundingBox.XMax);
        box.SetYMin(boundingBox.YMin);
        box.SetYMax(boundingBox.YMax);
        box.SetZMin(boundingBox.ZMin);
        box.SetZMax(boundingBox.ZMax);
        return box;
    }

    public static AppAABB FromBoundingBox(this Aabb3D boundingBox)
    {
        if (boundingBox == null)
        {
            return null;
        }
        AppAABB aabb = new AppAABB {
            XMin = boundingBox.GetXMin(),
            XMax = boundingBox.GetXMax(),
            YMin = boundingBox.GetYMin(),
            YMax = boundingBox.GetYMax(),
            ZMin = boundingBox.GetZMin(),
            ZMax = boundingBox.GetZMax()
        };
        return aabb;
    }

    /// <summary>
    /// Named apart from FromBoundingBox because both take an Aabb3D and differ only in return type,
    /// which C# cannot overload on.
    /// </summary>
    public static CadModelClient.AppAABB FromBoundingBoxAlt(this Aabb3D boundingBox)
    {
        if (boundingBox == null)
        {
            return null;
        }
        return new CadModelClient.AppAABB { XMin = boundingBox.GetXMin(), XMax = boundingBox.GetXMax(), YMin = boundingBox.GetYMin(), YMax = boundingBox.GetYMax(), ZMin = boundingBox.GetZMin(), ZMax = boundingBox.GetZMax() };
    }
}
