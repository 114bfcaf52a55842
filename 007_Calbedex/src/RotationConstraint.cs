using System;
using System.Xml.Linq;

internal sealed class RotationConstraint : TreeNode
{
    private readonly Vector32 start;

    private readonly Vector32 end;

    private readonly double bulge;

    /// <summary>
    ///     Constructor using a start point, end point and bulge height.
    /// </summary>
    /// <param name="start">Point of arc start.</param>
    /// <param name="end">Point of arc end.</param>
    /// <param name="bulge">Bulge height must be in [ -360, 360 ] (0 is straight line).</param>
    /// <exception cref="ArgumentException">Start- or endpoint are invalid or bulge height out of valid range.</exception>
    public RotationConstraint(Vector32 start, Vector32 end, double bulge)
    {
        if (!start.IsValid())
            throw new ArgumentException(string.Format(ResourceStringLoader.LookupString(1372557588), ResourceStringLoader.LookupString(1372557565), start));
        // The end point must be valid, non-zero and have no negative component, while the start
        // only needs to be valid.
        if (!end.IsValid() || end == Vector32.Zero() || HasNegativeComponent(end))
            throw new ArgumentException(string.Format(ResourceStringLoader.LookupString(1372557588), ResourceStringLoader.LookupString(1372557544), end));
        // Both limits are inclusive, so exactly -360 and 360 are accepted.
        if (bulge < -360.0 || bulge > 360.0) throw new ArgumentException(ResourceStringLoader.LookupString(1372557525));
        this.start = start;
        this.end = end;
        this.bulge = bulge;
    }

    private bool HasNegativeComponent(Vector32 point)
    {
        // True when any of X, Y or Z is below zero.
        if (!(point.X < 0.0)) return point.Y < 0.0 || point.Z < 0.0;
        return true;
    }

    #region Overrides of TreeNode

    public override string ElementName()
    {
        return ResourceStringLoader.LookupString(1372557493);
    }

    public override XElement ToXml()
    {
        var element = base.ToXml();
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372557565), start);
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372557544), end);
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372563396), bulge);
        return element;
    }

    #endregion
}
