using System;
using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Layout element holding a named embedded file.
/// </summary>
public sealed class EmbeddedFile
    : LayoutElement
{
    /// <summary>
    /// The name of the file.
    /// </summary>
    public string Name;
    /// <summary>
    /// The content of the file.
    /// </summary>
    public byte[] Data;
    public string Tag;

    /// <summary>
    /// Constructor.
    /// </summary>
    public EmbeddedFile(string name, byte[] data)
    {
        Name = name;
        Data = data;
        // -1 marks an element that has no index yet; it is written only when ToXml is asked to
        // include it.
        LastIndex = -1;
    }

    /// <summary>
    /// Holds only file data and has no geometry, so point, scale and bounds operations do nothing.
    /// </summary>
    public override void AddItem(Point2D point) { }

    public override void SetScale(double scale) { }

    public override void SetScaleFor(double scale, Point2D origin) { }

    public override void Initialize(Bounds bounds) { }

    public override void Collect(ref List<Point2D> points, ref List<int> indices, Bounds bounds) { }

    /// <summary>
    /// Any name and data are accepted as valid.
    /// </summary>
    public override bool IsValid()
    {
        return true;
    }

    /// <summary>
    /// Writes the file to an XML element.
    /// </summary>
    public override XElement ToXml(bool includeIndex, int precision = 5)
    {
        // Data is stored as Base64 so binary content fits in an attribute. When includeIndex is
        // false the null entry adds no attribute.
        return new XElement(
            StringResolver.Resolve(539552525),
            new object[]
            {
                new XAttribute(StringResolver.Resolve(539591293), DrawingLoader.ReplaceText(Name, StringResolver.Resolve(539602908)).ToString()),
                new XAttribute(StringResolver.Resolve(539536120), Convert.ToBase64String(Data)),
                includeIndex ? new XAttribute(StringResolver.Resolve(539547491), LastIndex.ToString()) : null
            });
    }

    /// <summary>
    /// Reads a file from an XML element.
    /// </summary>
    internal static EmbeddedFile FromXElement(XElement element)
    {
        // Only name and data are read back; the index is not restored, so the constructor sets it
        // to -1 again. A missing attribute throws.
        string name = element.Attribute(StringResolver.Resolve(539591293)).Value;
        return new EmbeddedFile(name, Convert.FromBase64String(element.Attribute(StringResolver.Resolve(539536120)).Value));
    }
}
