/*
 * Describes a hashed file element with a width, height and margin, all validated once in the
 * constructor. It accepts only RotationLimit children and writes them, together with its three
 * values as attributes, to XML.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class SizeConstraint : HashedFileElement
{
    private readonly int _width;
    private readonly int _height;
    private readonly double _margin;

    /// <summary>
    /// The file name must end with a fixed suffix, width and height must be at least 1, and margin
    /// must not be negative; for example, a width of 0 or a margin of -0.5 throws
    /// ArgumentException.
    /// </summary>
    public SizeConstraint(string fileName, int width, int height, double margin) : base(fileName)
    {
        if (!fileName.EndsWith(StringTable.GetString(1874093447)))
        {
            throw new ArgumentException(StringTable.GetString(1874093500));
        }
        if (width < 1)
        {
            throw new ArgumentException(string.Format(StringTable.GetString(1874093407), StringTable.GetString(1874093421), width));
        }
        if (height < 1)
        {
            throw new ArgumentException(StringTable.GetString(1874093409));
        }
        if (margin < 0d)
        {
            throw new ArgumentException(StringTable.GetString(1874093366));
        }

        _width = width;
        _height = height;
        _margin = margin;
    }

    public override string GetElementName()
    {
        return StringTable.GetString(1874089090);
    }

    public override void AddChild(ElementNode child)
    {
        // Any other child type throws InvalidCastException before it reaches the base list, and
        // the cast of every child in ToXml relies on this.
        if (!(child is RotationLimit))
        {
            throw new InvalidCastException(string.Format(StringTable.GetString(1874093264), StringTable.GetString(1874093285), typeof(RotationLimit), child.GetType().Name));
        }
        base.AddChild(child);
    }

    public override XElement ToXml()
    {
        XElement element = base.ToXml();
        element.SetAttributeValue(StringTable.GetString(1874089139), _width);
        element.SetAttributeValue(StringTable.GetString(1874089127), _height);
        // The margin is formatted with the invariant culture, so its decimal separator does not
        // follow the machine locale.
        element.SetAttributeValue(StringTable.GetString(1874089047), _margin.ToString(StringTable.GetString(1874093207), CultureInfo.InvariantCulture));

        foreach (RotationLimit child in GetChildren().Cast<RotationLimit>())
        {
            element.Add(child.ToXml());
        }
        return element;
    }
}
