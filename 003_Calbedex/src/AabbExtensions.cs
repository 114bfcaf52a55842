using AppAabb = UploadApi.AppAABB;
using ExternalAabb = Box.FileSelection.BuildingModelClient.AppAABB;

/// <summary>
/// Convert axis aligned bounding boxes between the upload model, the
/// <see cref="AabbAdapter"/> and the external building model client.
/// </summary>
internal static class AabbExtensions
{
    /// <summary>
    /// Convert an upload model AppAABB to an <see cref="AabbAdapter"/>.
    /// </summary>
    /// <param name="a">AppAABB to convert.</param>
    /// <returns>The adapter, or null when <paramref name="a"/> is null.</returns>
    public static AabbAdapter ToAdapter(this AppAabb a)
    {
        // A null box maps to null instead of an empty adapter, so callers can tell a missing
        // volume from a box at the origin.
        if (a == null)
        {
            return null;
        }
        else
        {
            var b = new AabbAdapter();
            // Each bound is copied as given; no check is made that a minimum is below its maximum,
            // so an inverted box stays inverted.
            b.SetXMin(a.XMin);
            b.SetXMax(a.XMax);
            b.SetYMin(a.YMin);
            b.SetYMax(a.YMax);
            b.SetZMin(a.ZMin);
            b.SetZMax(a.ZMax);

            return b;
        }
    }

    /// <summary>
    /// Convert an AppAABB from the building model client to an <see cref="AabbAdapter"/>.
    /// </summary>
    /// <param name="a">AppAABB from the building model client to convert.</param>
    /// <returns>The adapter, or null when <paramref name="a"/> is null.</returns>
    public static AabbAdapter ToAdapter(this ExternalAabb a)
    {
        // This overload mirrors the upload model one so both box types round-trip through the same
        // adapter.
        if (a == null)
        {
            return null;
        }
        else
        {
            var b = new AabbAdapter();
            b.SetXMin(a.XMin);
            b.SetXMax(a.XMax);
            b.SetYMin(a.YMin);
            b.SetYMax(a.YMax);
            b.SetZMin(a.ZMin);
            b.SetZMax(a.ZMax);

            return b;
        }
    }

    /// <summary>
    /// Convert an <see cref="AabbAdapter"/> to an upload model AppAABB.
    /// </summary>
    /// <param name="a">Adapter to convert.</param>
    /// <returns>The AppAABB, or null when <paramref name="a"/> is null.</returns>
    public static AppAabb ToAppAabb(this AabbAdapter a)
    {
        if (a == null)
        {
            return null;
        }
        else
        {
            var b = new AppAabb();
            b.XMin = a.GetXMin();
            b.XMax = a.GetXMax();
            b.YMin = a.GetYMin();
            b.YMax = a.GetYMax();
            b.ZMin = a.GetZMin();
            b.ZMax = a.GetZMax();

            return b;
        }
    }

    /// <summary>
    /// Convert an <see cref="AabbAdapter"/> to an AppAABB of the building model client.
    /// </summary>
    /// <param name="a">Adapter to convert.</param>
    /// <returns>The AppAABB, or null when <paramref name="a"/> is null.</returns>
    public static ExternalAabb ToExternalAabb(this AabbAdapter a)
    {
        if (a == null)
        {
            return null;
        }
        else
        {
            // A fresh client box is built on every call, so changing the result does not touch the
            // adapter.
            var b = new ExternalAabb();
            b.XMin = a.GetXMin();
            b.XMax = a.GetXMax();
            b.YMin = a.GetYMin();
            b.YMax = a.GetYMax();
            b.ZMin = a.GetZMin();
            b.ZMax = a.GetZMax();

            return b;
        }
    }
}
