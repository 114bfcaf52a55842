/*
 * A shape that holds a named file as raw bytes and has no geometry, so its drawing, transform and
 * tessellation overrides do nothing and it always reports itself valid. It round-trips through
 * XML, with the bytes stored as Base64.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

public sealed class EmbeddedFile : ShapeBase
{
    public string FileName;
    public byte[] Data;
    public string Comment;

    public EmbeddedFile(string fileName, byte[] data)
    {
        FileName = fileName;
        Data = data;
        // A column of -1 is set for every new instance.
        Column = -1;
    }

    public override void WriteElement(Vector2 position)
    {
    }

    public override void WriteNumber(double value)
    {
    }

    public override void RotateAround(double scale, Vector2 offset)
    {
    }

    public override void InitializeContext(BoundingBox bounds)
    {
    }

    public override void Tessellate(ref List<Vector2> points, ref List<int> indices, BoundingBox bounds)
    {
    }

    public override bool IsValid() => true;

    public override XElement ToXElement(bool includeColumn, int precision = 5)
    {
        // When includeColumn is false the null argument adds nothing, since XElement skips null
        // content.
        return new XElement(StringTable.Get(1874177648),
            new XAttribute(StringTable.Get(1874118021), DrawingIo.ReplaceRegex(FileName, StringTable.Get(1874104204)).ToString()),
            new XAttribute(StringTable.Get(1874080268), Convert.ToBase64String(Data)),
            includeColumn ? new XAttribute(StringTable.Get(1874170387), Column.ToString()) : null);
    }

    /// <summary>
    /// Only the name and data are read back, so Comment and Column keep their defaults.
    /// </summary>
    internal static EmbeddedFile FromXml(XElement element)
    {
        string fileName = element.Attribute(StringTable.Get(1874118021)).Value;
        return new EmbeddedFile(fileName, Convert.FromBase64String(element.Attribute(StringTable.Get(1874080268)).Value));
    }
}
