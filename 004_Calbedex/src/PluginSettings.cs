/*
 * Plain data holder for two Vector3 points, a double and a flag, each with its own getter and
 * setter. Getter names differ from the fields they read: GetLocation returns originPoint,
 * GetTolerance returns scale, and IsResolved returns isEnabled.
 */
using Calbedex.Plugins.Core.Shared.Models;

public sealed class PluginSettings : Plugin_AbstractData, IClashItem, INamedItem
{
    private Vector3 originPoint;

    private Vector3 targetPoint;

    private double scale;

    private bool isEnabled;

    [System.Runtime.CompilerServices.SpecialName]
    public Vector3 GetLocation()
    {
        return originPoint;
    }

    public void SetOriginPoint(Vector3 value)
    {
        originPoint = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Vector3 GetTargetPoint()
    {
        return targetPoint;
    }

    public void SetTargetPoint(Vector3 value)
    {
        targetPoint = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetTolerance()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsResolved()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }
}
