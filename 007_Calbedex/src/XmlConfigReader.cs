/*
 * Reads a drawing page from XML. ParseSection loads a file into an XElement; when that XML is
 * malformed, it rewrites the raw text and parses that instead. ReadSection then fills the page's
 * entity and marker lists. Marker elements become PageMarkers numbered in order, and all their
 * descendants are parsed as entities with that marker's index as level; other top-level elements
 * are parsed with a level taken from an attribute, defaulting to 0. An optional predicate on local
 * element names limits which elements are parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

internal sealed class XmlConfigReader
{
    /// <summary>
    /// Skips elements whose local name the predicate rejects, with a null predicate accepting all,
    /// and drops null parse results while keeping input order.
    /// </summary>
    private static List<ElementBase> ExtractSelectedParameters(List<XElement> elements, int level, Func<string, bool> IfSpecificParse)
    {
        List<ElementBase> CUListOut = new List<ElementBase>();

        foreach (XElement el in elements)
        {
            if (IfSpecificParse != null)
                if (!IfSpecificParse(el.Name.LocalName))
                    continue;

            ElementBase cu = ElementBase.Parse(el, level);

            if (cu != null)
            {
                CUListOut.Add(cu);
            }
        }

        return CUListOut;
    }

    /// <summary>
    /// A null xmlIn sets the page to null and leaves the file type unknown. When present, the
    /// file-type attribute is parsed by name with Enum.Parse, which throws on a name the enum
    /// lacks.
    /// </summary>
    internal static void ReadSection(XElement xmlIn, ref DrawingConverter.DrawingPage optionsIn, out DrawingConverter.filetypes saveAssistance, Dictionary<string, string[]> _ifcsi6stringfmldic, Func<string, bool> IfSpecificParse)
    {
        List<ElementBase> entities = new List<ElementBase>();
        List<DrawingConverter.PageMarker> markers = new List<DrawingConverter.PageMarker>();
        saveAssistance = DrawingConverter.filetypes.unknown;

        if (xmlIn == null)
        {
            optionsIn = null;
            return;
        }

        if (xmlIn.Attribute(ResourceStringLoader.LookupString(1372481507)) != null)
        {
            saveAssistance = (DrawingConverter.filetypes)System.Enum.Parse(typeof(DrawingConverter.filetypes), xmlIn.Attribute(ResourceStringLoader.LookupString(1372481507)).Value);
        }

        foreach (XElement el in xmlIn.Elements())
        {
            if (el.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            if (el.Name == ResourceStringLoader.LookupString(1372481516))
            {
                DrawingConverter.PageMarker marker = new DrawingConverter.PageMarker();
                // Index is the count before adding, so markers are numbered 0, 1, 2 in document
                // order; the third marker gets index 2, and its descendants get level 2.
                marker.Index = markers.Count;
                // A missing attribute here throws NullReferenceException, and bool.Parse throws
                // FormatException on text other than true or false.
                marker.cos = el.Attribute(ResourceStringLoader.LookupString(1372533673)).Value;
                marker.IsHidden = bool.Parse(el.Attribute(ResourceStringLoader.LookupString(1372481496)).Value);
                markers.Add(marker);

                // Descendants covers every depth, so a nested element and its parent are each
                // offered to the parser.
                List<XElement> Parts_cpl = el.Descendants().ToList();

                entities.AddRange(ExtractSelectedParameters(Parts_cpl, marker.Index, IfSpecificParse));
                // Marker elements are handled only here, so the predicate filters their
                // descendants but never the markers themselves.
                continue;
            }

            if (IfSpecificParse == null || IfSpecificParse(el.Name.LocalName))
            {
                XAttribute ParseCurrentLevelValue = el.Attribute(ResourceStringLoader.LookupString(1372481478));

                // int.Parse throws on non-numeric level text.
                int localLevel = ParseCurrentLevelValue == null ? 0 : int.Parse(ParseCurrentLevelValue.Value);

                ElementBase parsed = ElementBase.Parse(el, localLevel);

                if (parsed != null)
                    entities.Add(parsed);
            }
        }

        // Replaces the page's existing lists instead of merging into them.
        optionsIn.Entities = entities;
        optionsIn.Markers = markers;
    }

    /// <summary>
    /// Passes a null predicate, so every element is parsed.
    /// </summary>
    internal static void ParseSection(string fbxmf6Resource, ref DrawingConverter.DrawingPage dirPlStruct, out DrawingConverter.filetypes saveAssistance, Dictionary<string, string[]> _ifcsi6stringfmldic)
    {
        XElement root;

        try
        {
            root = DocumentReader.LoadXElement(fbxmf6Resource);
        }
        catch (XmlException e)
        {
            // Only an XmlException leads here: the file is re-read as text, substrings chosen by
            // the error message are removed, the anchored spans are cleaned, and the result is
            // parsed again, so a second XmlException propagates.
            string text = DocumentReader.ReadTextFile(fbxmf6Resource);
            if (e.Message.Contains(ResourceStringLoader.LookupString(1372481458)))
            {
                text = text.Replace(ResourceStringLoader.LookupString(1372481471), string.Empty);
            }

            if (e.Message.Contains(ResourceStringLoader.LookupString(1372481451)))
            {
                text = text.Replace(ResourceStringLoader.LookupString(1372481424), string.Empty);
            }

            StringBuilder sb = new StringBuilder();

            int start = 0;
            int anchorIndex = text.IndexOf(ResourceStringLoader.LookupString(1372481411), start, StringComparison.Ordinal);

            // For each anchored span, text up to the anchor is copied verbatim and only the span
            // body is cleaned. From an anchor with no end marker after it on, the rest is copied
            // verbatim.
            while (anchorIndex != -1)
            {
                // commentStart lies just past the anchor, so the anchor is copied verbatim along
                // with the text before it.
                int commentStart = anchorIndex + ResourceStringLoader.LookupString(1372481411).Length;
                sb.Append(text, start, commentStart - start);

                int commentEnd = text.IndexOf(ResourceStringLoader.LookupString(1372481423), commentStart, StringComparison.Ordinal);
                if (commentEnd == -1)
                {
                    start = commentStart;
                    break;
                }
                string clean = text.Substring(commentStart, commentEnd - commentStart).Replace(ResourceStringLoader.LookupString(1372481396), string.Empty);
                clean = clean.Replace(ResourceStringLoader.LookupString(1372578600), string.Empty);
                clean = clean.Replace(ResourceStringLoader.LookupString(1372481404), string.Empty);

                sb.Append(clean);

                // start moves to the end marker rather than past it, so the end marker is copied
                // with the next verbatim chunk and the next anchor search begins there.
                start = commentEnd;

                anchorIndex = text.IndexOf(ResourceStringLoader.LookupString(1372481411), start, StringComparison.Ordinal);
            }

            // Copies what follows the last cleaned span, or everything after an unterminated
            // anchor.
            sb.Append(text, start, text.Length - start);
            root = XElement.Parse(sb.ToString());
        }

        ReadSection(root, ref dirPlStruct, out saveAssistance, _ifcsi6stringfmldic, null);
    }
}
