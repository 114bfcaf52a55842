/*
 * Turns an XML drawing document into a sheet's entity list and block-record list. The file-path
 * overload loads the XML, and if parsing fails it rewrites the raw text and parses again before
 * handing the root to the element overload. That overload reads an optional format attribute, then
 * walks the root's child elements. Each block-record element adds a record plus shapes from all
 * its descendants, tagged with that record's index. Other elements become single shapes with a
 * block index read from an attribute. An optional name filter decides which elements are parsed at
 * all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Loads drawing sheets (entities and block records) from XML.
/// </summary>
internal sealed class PathXmlLoader
{
    private static List<ShapeBase> ParseShapes(List<XElement> elements, int blockIndex, Func<string, bool> filter)
    {
        List<ShapeBase> shapes = new List<ShapeBase>();
        foreach (XElement element in elements)
        {
            // A null filter accepts every element, and shapes that ParseElement returns as null
            // are dropped.
            if (filter != null && !filter(element.Name.LocalName))
                continue;

            ShapeBase shape = ShapeBase.ParseElement(element, blockIndex);
            if (shape != null)
                shapes.Add(shape);
        }
        return shapes;
    }

    internal static void Load(XElement element, ref DrawingIo.DrawingSheet sheet, out DrawingIo.FileFormat format, Dictionary<string, string[]> mappings, Func<string, bool> filter)
    {
        List<ShapeBase> entities = new List<ShapeBase>();
        List<DrawingIo.BlockRecord> records = new List<DrawingIo.BlockRecord>();
        format = DrawingIo.FileFormat.Unknown;
        // A null root sets sheet to null and leaves format Unknown. Otherwise sheet must already
        // exist, because its lists are assigned at the end.
        if (element == null)
        {
            sheet = null;
            return;
        }

        if (element.Attribute(StringTable.kjf(1874170488)) != null)
        {
            // Enum.Parse here is case-sensitive and throws on text it cannot match to a FileFormat
            // value.
            format = (DrawingIo.FileFormat)Enum.Parse(typeof(DrawingIo.FileFormat), element.Attribute(StringTable.kjf(1874170488)).Value);
        }

        foreach (XElement child in element.Elements())
        {
            if (child.NodeType != XmlNodeType.Element)
                continue;

            if (child.Name == StringTable.kjf(1874170473))
            {
                // Record indexes count up from 0 in document order. Both attributes must be
                // present, or reading Value throws.
                DrawingIo.BlockRecord record = new DrawingIo.BlockRecord
                {
                    Index = records.Count,
                    Content = child.Attribute(StringTable.kjf(1874118021)).Value,
                    IsHidden = bool.Parse(child.Attribute(StringTable.kjf(1874170397)).Value)
                };
                records.Add(record);
                // Descendants at any depth are parsed, not just direct children, and all of them
                // are tagged with this record's index.
                List<XElement> descendants = child.Descendants().ToList();
                entities.AddRange(ParseShapes(descendants, record.Index, filter));
                continue;
            }

            if (filter == null || filter(child.Name.LocalName))
            {
                XAttribute blockAttribute = child.Attribute(StringTable.kjf(1874170387));
                // Elements without the block attribute get block index 0.
                int blockIndex = blockAttribute == null ? 0 : int.Parse(blockAttribute.Value);
                ShapeBase shape = ShapeBase.ParseElement(child, blockIndex);
                if (shape != null)
                    entities.Add(shape);
            }
        }

        sheet.Entities = entities;
        sheet.Records = records;
    }

    internal static void Load(string path, ref DrawingIo.DrawingSheet sheet, out DrawingIo.FileFormat format, Dictionary<string, string[]> mappings)
    {
        XElement root;
        try
        {
            root = ZipDocumentReader.LoadXElement(path);
        }
        catch (XmlException ex)
        {
            // As a fallback, the whole raw text is read again and cleaned before a second parse,
            // and an XmlException from that parse is not caught.
            string text = ZipDocumentReader.ReadAllText(path);
            if (ex.Message.Contains(StringTable.kjf(1874170375)))
            {
                text = text.Replace(StringTable.kjf(1874170428), string.Empty);
            }
            if (ex.Message.Contains(StringTable.kjf(1874170416)))
            {
                text = text.Replace(StringTable.kjf(1874170405), string.Empty);
            }

            StringBuilder builder = new StringBuilder();
            int position = 0;
            int start = text.IndexOf(StringTable.kjf(1874170328), position, StringComparison.Ordinal);
            // Each marked span has certain substrings removed and the text outside the spans is
            // copied unchanged. From a start marker without an end marker on, the rest is copied
            // unchanged.
            while (start != -1)
            {
                // For example, with position 0 and a three-character start marker at offset 10,
                // characters 0 to 12 are copied verbatim and the content starts at 13.
                int contentStart = start + StringTable.kjf(1874170328).Length;
                builder.Append(text, position, contentStart - position);
                int contentEnd = text.IndexOf(StringTable.kjf(1874170316), contentStart, StringComparison.Ordinal);
                if (contentEnd == -1)
                {
                    position = contentStart;
                    break;
                }
                string content = text.Substring(contentStart, contentEnd - contentStart).Replace(StringTable.kjf(1874170305), string.Empty);
                content = content.Replace(StringTable.kjf(1874072881), string.Empty);
                content = content.Replace(StringTable.kjf(1874170361), string.Empty);
                builder.Append(content);
                // Setting position to contentEnd keeps the end marker itself in the next verbatim
                // copy.
                position = contentEnd;
                start = text.IndexOf(StringTable.kjf(1874170328), position, StringComparison.Ordinal);
            }
            builder.Append(text, position, text.Length - position);
            root = XElement.Parse(builder.ToString());
        }

        // Passes a null filter, so every element of the root is parsed.
        Load(root, ref sheet, out format, mappings, null);
    }
}
