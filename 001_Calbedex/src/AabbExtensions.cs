using System.Linq;
using App.Assets.Columns;

internal static class AabbExtensions
{
    /// <summary>
    /// Converts from the AppAABB type to the spatial box representation.
    /// Returns null if the input is null.
    /// </summary>
    public static CaptureRequest ToSpatialBox(this AppModels.AppAABB box)
    {
        if (box == null) return null;

        var request = new CaptureRequest();
        request.SetXMin(box.XMin);
        request.SetXMax(box.XMax);
        request.SetYMin(box.YMin);
        request.SetYMax(box.YMax);
        request.SetZMin(box.ZMin);
        request.SetZMax(box.ZMax);
        return request;
    }

    /// <summary>
    /// Converts from the model client AppAABB type to the spatial box representation.
    /// Returns null if the input is null.
    /// </summary>
    public static CaptureRequest ToSpatialBox(this CadModelClient.AppAABB box)
    {
        if (box == null) return null;

        var request = new CaptureRequest();
        request.SetXMin(box.XMin);
        request.SetXMax(box.XMax);
        request.SetYMin(box.YMin);
        request.SetYMax(box.YMax);
        request.SetZMin(box.ZMin);
        request.SetZMax(box.ZMax);
        return request;
    }

    /// <summary>
    /// Converts from the spatial box representation to the AppAABB type.
    /// Returns null if the input is null.
    /// </summary>
    public static AppModels.AppAABB ToAppAabb(this CaptureRequest request)
    {
        if (request == null)
        {
            return null;
        }
        var aabb = new AppModels.AppAABB();

        aabb.XMin = request.GetXMin();
        aabb.XMax = request.GetXMax();
        aabb.YMin = request.GetYMin();
        aabb.YMax = request.GetYMax();
        aabb.ZMin = request.GetZMin();
        aabb.ZMax = request.GetZMax();

        return aabb;
    }

    /// <summary>
    /// Converts from the spatial box representation to the model client AppAABB type.
    /// Returns null if the input is null.
    /// </summary>
    public static CadModelClient.AppAABB ToDtoAabb(this CaptureRequest request)
    {
        if (request == null)
        {
            return null;
        }
        var aabb = new CadModelClient.AppAABB();

        aabb.XMin = request.GetXMin();
        aabb.XMax = request.GetXMax();
        aabb.YMin = request.GetYMin();
        aabb.YMax = request.GetYMax();
        aabb.ZMin = request.GetZMin();
        aabb.ZMax = request.GetZMax();

        return aabb;
    }
}
