/*
 * Converts a BoundingBoxSource into a new AppAABB by copying its minimum and maximum values on
 * each of the three axes. A null source yields null instead of throwing.
 */
using AppAPI = TalbeZa.Core;

internal static class BoundingBoxExtensions
{
    public static AppAPI.AABB.AppAABB ToBoundingBox(this BoundingBoxSource model)
    {
        if (model == null)
        {
            return null;
        }

        AppAPI.AABB.AppAABB result = new AppAPI.AABB.AppAABB();

        result.XMin = model.GetMinX();
        result.XMax = model.GetMaxX();

        result.YMin = model.GetMinY();
        result.YMax = model.GetMaxY();

        result.ZMin = model.GetMinZ();
        result.ZMax = model.GetMaxZ();

        return result;
    }
}
