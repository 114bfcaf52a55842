/*
 * Serialises a file reference into XML elements whose names come from subclasses. Each method
 * writes either the stored path or, when isLinked is set, a fixed marker plus the bare file name.
 * ToXmlWithValue instead pairs the file name with a caller-supplied value.
 */
using System.IO;
using System.Xml.Linq;

public abstract class ReferenceElement
{
    public string path;
    public bool isLinked;
    private readonly string rootName;
    private readonly string nodeName;

    public abstract string GetXmlName();

    protected ReferenceElement(string path)
    {
        this.path = path;
    }

    public virtual string GetRootName()
    {
        return rootName;
    }

    public virtual string GetNodeName()
    {
        return nodeName;
    }

    public virtual XElement ToXml(Vector32 offset)
    {
        XElement element = new XElement(GetXmlName());
        // Linked references hide the full path behind the marker; unlinked ones store the path as
        // given.
        element.SetAttributeValue(StringTable.kjf(1874089264), isLinked ? StringTable.kjf(1874089249) : path);
        if (isLinked)
        {
            // Path.GetFileName keeps only the last segment, so "dir/b.xml" is written as "b.xml".
            element.SetAttributeValue(StringTable.kjf(1874089164), Path.GetFileName(path));
        }
        return element;
    }

    public virtual XElement ToNodeXml(Vector32 offset)
    {
        XElement element = new XElement(GetNodeName());
        element.SetAttributeValue(StringTable.kjf(1874089264), isLinked ? StringTable.kjf(1874089249) : path);
        // Same as ToXml, but one specific node name never receives the file name attribute.
        if (isLinked && GetNodeName() != StringTable.kjf(1874089205))
        {
            element.SetAttributeValue(StringTable.kjf(1874089164), Path.GetFileName(path));
        }
        return element;
    }

    public virtual XElement ToXmlWithValue(string value)
    {
        XElement element = new XElement(GetRootName());
        // With a null path, GetFileName returns null, and SetAttributeValue then adds no
        // attribute.
        element.SetAttributeValue(StringTable.kjf(1874089190), Path.GetFileName(path));
        element.SetAttributeValue(StringTable.kjf(1874089115), value);
        return element;
    }
}
