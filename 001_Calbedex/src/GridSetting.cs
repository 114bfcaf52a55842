/*
 * Describes a grid for a file-backed item. The constructor checks the file suffix, both counts and
 * the thickness. AddChild accepts only ArcConstraint children, and ToXml writes the base element
 * with the three values as attributes, followed by each child's XML.
 */
using System.Linq;

internal sealed class GridSetting : FileBackedItem
{
    private readonly int xCount;

    private readonly int yCount;

    private readonly double thickness;

    /// <summary>
    /// The checks run in order, so only the first failure is reported. For example, xCount 0 with
    /// yCount 0 throws the xCount message. Both counts must be at least 1, and a thickness of zero
    /// is accepted.
    /// </summary>
    public GridSetting(string filename, int xCount, int yCount, double thickness)
        : base(filename)
    {
        if (!filename.EndsWith(StringResolver.Resolve(539561220)))
        {
            throw new System.ArgumentException(StringResolver.Resolve(539561337));
        }

        if (xCount < 1)
        {
            throw new System.ArgumentException(string.Format(StringResolver.Resolve(539561308), StringResolver.Resolve(539561130), xCount));
        }
        else if (yCount < 1)
        {
            throw new System.ArgumentException(StringResolver.Resolve(539561118));
        }
        else if (thickness < 0.0)
        {
            throw new System.ArgumentException(StringResolver.Resolve(539561203));
        }

        this.xCount = xCount;
        this.yCount = yCount;
        this.thickness = thickness;
    }

    public override string GetElementName()
    {
        return StringResolver.Resolve(539622693);
    }

    /// <summary>
    /// Because this override admits only ArcConstraint children, ToXml can cast every child without
    /// checking its type.
    /// </summary>
    public override void AddChild(ElementNode owner)
    {
        if (!(owner is ArcConstraint))
        {
            throw new System.InvalidCastException(string.Format(StringResolver.Resolve(539561165), StringResolver.Resolve(539560994), typeof(ArcConstraint), owner.GetType().Name));
        }

        base.AddChild(owner);
    }

    public override System.Xml.Linq.XElement ToXml()
    {
        System.Xml.Linq.XElement result = base.ToXml();
        result.SetAttributeValue(StringResolver.Resolve(539622678), xCount);
        result.SetAttributeValue(StringResolver.Resolve(539622666), yCount);
        // The invariant culture keeps the written number independent of the current culture's
        // decimal separator.
        result.SetAttributeValue(StringResolver.Resolve(539622778), thickness.ToString(StringResolver.Resolve(539560980), System.Globalization.CultureInfo.InvariantCulture));
        foreach (ArcConstraint item in GetChildren().Cast<ArcConstraint>())
        {
            result.Add(item.ToXml());
        }

        return result;
    }
}
