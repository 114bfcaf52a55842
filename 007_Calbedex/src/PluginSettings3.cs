/*
 * Data holder for two corner vectors, a double and a flag, each exposed through a getter and
 * setter pair. The getters carry the interface-facing names.
 */
using Calbedex.Plugins.Core.Shared.Models;

public sealed class PluginSettings3 : Plugin_AbstractData, IBoundingBox, INamedItem
{
    private Vector32 lowerBound;
    private Vector32 upperBound;
    private double tolerance;
    private bool enabled;

    public Vector32 GetMinCorner()
    {
        return lowerBound;
    }

    public void SetLowerBound(Vector32 value)
    {
        lowerBound = value;
    }

    public Vector32 GetMaxCorner()
    {
        return upperBound;
    }

    public void SetUpperBound(Vector32 value)
    {
        upperBound = value;
    }

    /// <summary>
    /// Returns the stored tolerance as set by SetTolerance. It is not computed from the corners.
    /// </summary>
    public double GetVolume()
    {
        return tolerance;
    }

    public void SetTolerance(double value)
    {
        tolerance = value;
    }

    /// <summary>
    /// Returns the flag set by SetEnabled, unchanged.
    /// </summary>
    public bool IsEmpty()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }
}
