using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// Plain storage. The setters do no validation, so the lower bound may exceed the upper bound and a
/// negative tolerance is kept as given.
/// </summary>
public sealed class PluginSettings3 : Plugin_AbstractData, IBoundingBox, INamedItem
{
    private Point3D lowerBound;
    private Point3D upperBound;
    private double tolerance;
    private bool enabled;

    public Point3D GetMinCorner()
    {
        return lowerBound;
    }

    public void SetLowerBound(Point3D value)
    {
        lowerBound = value;
    }

    public Point3D GetMaxCorner()
    {
        return upperBound;
    }

    public void SetUpperBound(Point3D value)
    {
        upperBound = value;
    }

    public double GetVolume()
    {
        return tolerance;
    }

    public void SetTolerance(double value)
    {
        tolerance = value;
    }

    public bool IsEmpty()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }
}
