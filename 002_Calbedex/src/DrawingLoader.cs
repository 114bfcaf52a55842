/*
 * Loads vector drawings into lists of Element2 entities and writes them back out as XML. LoadFile
 * picks a route from the file extension: dwfx, dvg and dvgz files go to their own parsers, while
 * the other kinds go through a converter whose text output is read line by line. Each line is one
 * record, dispatched on its first token into layers, lines, arcs, texts, fonts, paths, polygons,
 * images, hatch clip regions or page breaks. Load-wide state (the extents window, the scales, the
 * font table, the image cache and the endpoint markers) is shared across records, so a record only
 * sees settings from records before it. After reading, each page is scaled, offset, clipped,
 * filtered and given its bounds through ExpandEntities, which the writers also use for their
 * bounds attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

public class DrawingLoader
{
    /// <summary>
    /// Yields the PathText entities that carry non-empty text and sit on an existing, visible
    /// layer. Entities without a layer (plk below zero) or whose layer slot is null are skipped.
    /// Layers is indexed directly, so plk must be below layers.Count; LoadFile keeps that true by
    /// resetting out-of-range indices to -1. Being an iterator, it does the filtering only as the
    /// caller enumerates.
    /// </summary>
    public static IEnumerable<PathText> EnumerateEntities(List<Element2> entities, List<LayerInfo> layers)
    {
        foreach (Element2 entity in entities)
        {
            PathText text = entity as PathText;
            if (text == null || text.Text == null || text.Text == string.Empty || text.plk < 0 || layers[text.plk] == null || layers[text.plk].IsHidden)
            {
                continue;
            }
            yield return text;
        }
    }

    /// <summary>
    /// Picks a coordinate unit fine enough that the larger box side spans at most 16777215 units.
    /// The unit never goes below its starting value of 2.54e-05, and the unit's diagonal is
    /// returned too. Example: a 1000 by 500 box exceeds 2.54e-05 × 16777215 ≈ 426.1, so unit
    /// becomes 1000 / 16777215 ≈ 5.96e-05 and diagonal ≈ 8.43e-05; a 100 by 50 box keeps 2.54e-05.
    /// </summary>
    public static void ComputeScale(BoundingBox3 box, out double unit, out double diagonal)
    {
        unit = 2.54e-05;
        if (unit * 16777215d < Math.Max(box.Size().X, box.Size().Y))
        {
            unit = Math.Max(box.Size().X, box.Size().Y) / 16777215d;
        }

        diagonal = Math.Sqrt(2d) * unit;
    }

    /// <summary>
    /// Computes the bounds of all entities. With output set, only Emit is used and the font pass is
    /// skipped. With a context, texts whose font was registered earlier in the list get their
    /// bounds from the real glyph geometry.
    /// </summary>
    public static BoundingBox3 ExpandEntities(List<Element2> entities, bool skipText, bool output, bkm context)
    {
        // Lives only for this call, so font registrations never carry over from one call to the
        // next.
        Dictionary<string, IFontTable> fonts = new Dictionary<string, IFontTable>();
        BoundingBox3 box = new BoundingBox3();
        foreach (Element2 entity in entities)
        {
            // The exact type is compared, so subclasses of PathText are still bounded when
            // skipText is set.
            if (skipText && entity.GetType() == typeof(PathText)) continue;
            // CenterEntities, WriteDrawingXml and BuildDrawingXml call with output set; LoadFile
            // calls without it.
            if (output)
            {
                entity.Emit(box);
                continue;
            }
            if (context != null)
            {
                // Any exception in the font lookup or glyph geometry is swallowed and the entity
                // falls through to Accept below, so a bad font only costs the glyph-accurate
                // bounds.
                try
                {
                    ImageElement image = entity as ImageElement;
                    if (image != null)
                    {
                        // After registering, the ImageElement itself still reaches Accept below,
                        // since only the text branch continues the loop.
                        hg font = context.__n0c4aa8361b207b81b00a4448(image.lfx, default(bdy)) as hg;
                        if (font != null) fonts[image.lfw] = (IFontTable)font;
                    }
                    else
                    {
                        PathText text = entity as PathText;
                        IFontTable font;
                        // Fonts are matched by the text's Tooltip; a text whose font was not
                        // registered takes the Accept path.
                        if (text != null && fonts.TryGetValue(text.Tooltip, out font))
                        {
                            // The glyph bounds are stored on the text through SetCache before
                            // being merged into the total.
                            BoundingBox3 bounds = text.BuildGeometry(font, true, false, true);
                            text.SetCache(bounds);
                            box.Expand(bounds);
                            continue;
                        }
                    }
                }
                catch { }
            }
            entity.Accept(box);
        }
        return box;
    }

    /// <summary>
    /// Moves every entity so the dxv corner of their combined Emit bounds lands on the origin. Dxv
    /// is the low corner, as ClipEntities compares it with -limit. Each cache is cleared after the
    /// move so data computed at the old position is dropped. Example: bounds from (10, -4) to (30,
    /// 6) are shifted by (-10, 4) to span (0, 0) to (20, 10).
    /// </summary>
    public static void CenterEntities(List<Element2> entities, bool skipText)
    {
        BoundingBox3 box = ExpandEntities(entities, skipText, true, null);
        foreach (Element2 entity in entities)
        {
            entity.Translate(new Point2D2(-box.dxv.X, -box.dxv.Y));
            entity.ClearCache();
        }
    }

    /// <summary>
    /// Returns every page, but fixes converterFlag and dwgFlag to false and passes no context or
    /// filter. The file type and page count are discarded.
    /// </summary>
    public static List<Drawing> LoadFile(string path, bool markEndpoints, bool keepUnits, bool readGroups, Dictionary<string, string[]> mappings)
    {
        return LoadFile(path, markEndpoints, keepUnits, false, readGroups, mappings, false, null);
    }

    /// <summary>
    /// Passes true for the first two PDF options and false for the third, and drops the fileType
    /// and pageCount outputs.
    /// </summary>
    public static List<Drawing> LoadFile(string path, bool markEndpoints, bool keepUnits, bool converterFlag, bool readGroups, Dictionary<string, string[]> mappings, bool dwgFlag, Func<string, List<Element2>, bool> filter)
    {
        filetypes fileType;
        int pageCount;
        return LoadFile(path, markEndpoints, keepUnits, converterFlag, out fileType, out pageCount, readGroups, mappings, null, true, true, false, dwgFlag, filter);
    }

    /// <summary>
    /// Returns one Drawing per page. For the dwfx and dvg/dvgz routes pageCount stays 1, and those
    /// routes skip the unit scaling, offset, clipping and endpoint marking done for converted text.
    /// Records that fail to parse are dropped silently; only NotSupportedException and bll leave
    /// the read loop.
    /// </summary>
    public static List<Drawing> LoadFile(string path, bool markEndpoints, bool keepUnits, bool converterFlag, out filetypes fileType, out int pageCount, bool readGroups, Dictionary<string, string[]> mappings, bkm context, bool pdfFlag1, bool pdfFlag2, bool pdfFlag3, bool dwgFlag, Func<string, List<Element2>, bool> filter)
    {
        List<Drawing> drawings = new List<Drawing>();
        Drawing drawing = new Drawing();
        drawings.Add(drawing);
        pageCount = 1;
        fileType = GetFileType(path);
        // Factor applied to each text record about its origin: 0.87 for PDF and 1.225 for DGN, DWG
        // and DXF.
        double textScale = 1d;
        // Stays empty except for PDF, where the converter reports its output path and the font
        // files it leaves beside that path are found through it.
        string outputPath = string.Empty;
        StreamReader reader;
        if (fileType == filetypes.pdf)
        {
            textScale = 0.87;
            reader = ExternalConverter.ConvertFile(path, out outputPath, pdfFlag1, pdfFlag2, pdfFlag3, 600, 2e+10);
        }
        else if (fileType == filetypes.dgn)
        {
            textScale = 1.225;
            reader = FileOpener.ConvertWithLayoutOption(path, converterFlag, 1140, 1.5e+10);
        }
        else
        {
            if (fileType == filetypes.dwfx)
            {
                if (context == null)
                {
                    // A new h is made when no context is given, so the package loader and the
                    // ExpandEntities call below share one context.
                    context = new h();
                }
                ProjectLoader.LoadPackage(path, ref drawing, mappings, context, filter);
                drawing.Entities = FilterEntities(drawing.Entities);
                drawing.Tree = ExpandEntities(drawing.Entities, false, false, context);
                return drawings;
            }
            if (fileType == filetypes.dvg || fileType == filetypes.dvgz)
            {
                // The parser reports its own file type, which replaces the one taken from the
                // extension.
                bco.ParseDocumentText(path, ref drawing, out fileType, mappings);
                drawing.Entities = FilterEntities(drawing.Entities);
                drawing.Tree = ExpandEntities(drawing.Entities, false, false, context);
                return drawings;
            }
            if (fileType == filetypes.dwg || fileType == filetypes.dxf)
            {
                textScale = 1.225;
                reader = FileOpener.ConvertWithPageOption(path, converterFlag, false, dwgFlag, false, 1140, 1.5e+10);
            }
            else
            {
                throw new NotSupportedException(StringResolver.ResolveString(-1736912805));
            }
        }
        // A converter failure shows up here as a null reader.
        if (reader == null)
        {
            throw new NotSupportedException(StringResolver.ResolveString(-1736908872));
        }

        // unitScale and drawingScale are single values for the whole load. A later record
        // overwrites an earlier one, and the last drawingScale is applied to every page.
        double unitScale = 1d;
        double drawingScale = 1d;
        // Until an extents record arrives, the window is ±1e13 on both axes; the same limit bounds
        // the clipping test after scaling.
        double limit = 1e+13;
        Point2D2 min = new Point2D2(-limit, -limit);
        Point2D2 max = new Point2D2(limit, limit);
        // Per-load tables: font index to name, image bytes by MD5 key (shared by all pages), and
        // endpoints waiting to be marked on the current page. Only the endpoint keys are read, so
        // repeated points give one marker.
        Dictionary<int, string> fontNames = new Dictionary<int, string>();
        Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
        Dictionary<Point2D2, int> endpoints = new Dictionary<Point2D2, int>();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            try
            {
                // Spaces and commas both separate fields and runs of them collapse, so a line
                // holding only separators is skipped. Path, polygon, polyline, segment and image
                // records split the raw line again themselves.
                string[] fields = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 1)
                {
                    continue;
                }
                string keyword = fields[0];
                if (keyword == StringResolver.ResolveString(-1736908820))
                {
                    // The message is everything after the first occurrence of the marker string;
                    // when the marker is absent, IndexOf gives -1 and the whole line is used.
                    int start = line.IndexOf(StringResolver.ResolveString(-1736869976)) + 1;
                    string message = line.Substring(start);
                    // The reader is closed before throwing because the catch below rethrows this
                    // exception out of the method.
                    reader.Close();
                    throw new NotSupportedException(message);
                }
                else if (keyword == StringResolver.ResolveString(-1736908836))
                {
                    int start = line.IndexOf(StringResolver.ResolveString(-1736869976)) + 1;
                    string message = line.Substring(start);
                    reader.Close();
                    throw new bll(message);
                }
                else if (keyword == StringResolver.ResolveString(-1736906179))
                {
                    // Layers grows with null slots until the index fits, so layer records may come
                    // in any order and gaps stay null.
                    LayerInfo layer = LayerInfo.Parse(fields, line);
                    while (drawing.Layers.Count <= layer.Index)
                    {
                        drawing.Layers.Add(null);
                    }
                    drawing.Layers[layer.Index] = layer;
                }
                else if (keyword == StringResolver.ResolveString(-1736909048))
                {
                    // The offset is only stored here. It is added to every entity of this page
                    // after scaling, so the offset itself is not multiplied by the scale.
                    drawing.Offset = new Point2D2(double.Parse(fields[1], NumberFormat.qfs), double.Parse(fields[2], NumberFormat.qfs));
                }
                else if (keyword == StringResolver.ResolveString(-1736912895))
                {
                    // The entity is built straight from the fields with no window test.
                    drawing.Entities.Add(vb.FromStrings(fields));
                }
                else if (keyword == StringResolver.ResolveString(-1736908804))
                {
                    // Hatch.Detail follows the scale's order of magnitude, capped at 8, and the
                    // cast truncates toward zero. A scale of 5000 gives 5 + 3 = 8, 50 gives 6, and
                    // 0.05 gives 5 - 1 = 4. A zero scale leaves Detail unchanged. Detail lives on
                    // the current Hatch object, and a hatch record read later replaces that object
                    // with one whose Detail is the default 8.
                    unitScale = double.Parse(fields[1], NumberFormat.qfs);
                    if (unitScale != 0d)
                    {
                        drawing.Hatch.Detail = Math.Min(8, 5 + (int)Math.Log10(unitScale));
                    }
                }
                else if (keyword == StringResolver.ResolveString(-1736909027))
                {
                    drawingScale = double.Parse(fields[1], NumberFormat.qfs);
                    if (drawingScale != 0d)
                    {
                        drawing.Hatch.Detail = Math.Min(8, 5 + (int)Math.Log10(drawingScale));
                    }
                }
                else if (keyword == StringResolver.ResolveString(-1736908986))
                {
                    // An extents record replaces the window and widens it. min moves out first by
                    // 5% of the span, then max moves by 5% of the already widened span. Example:
                    // min (0, 0) and max (100, 100) become (-5, -5) and (105.25, 105.25). Only
                    // later records are tested against it, and page breaks do not reset it.
                    min = new Point2D2(double.Parse(fields[1], NumberFormat.qfs), double.Parse(fields[2], NumberFormat.qfs));
                    max = new Point2D2(double.Parse(fields[3], NumberFormat.qfs), double.Parse(fields[4], NumberFormat.qfs));
                    min += (min - max) * 0.05;
                    max += (max - min) * 0.05;
                }
                else if (keyword == StringResolver.ResolveString(-1736924084))
                {
                    // A line is kept only when both of its ends lie inside the window.
                    AddLine(fields, drawing.Entities, min, max, markEndpoints, endpoints);
                }
                else if (keyword == StringResolver.ResolveString(-1736909016) || keyword == StringResolver.ResolveString(-1736912266))
                {
                    // With readGroups off nothing is consumed here, so the records inside the
                    // group are read by this loop as ordinary records on later iterations.
                    if (readGroups)
                    {
                        GroupElement group = ReadTextEntities(reader, min, max, markEndpoints, endpoints);
                        if (group != null)
                        {
                            drawing.Entities.Add(group);
                        }
                    }
                }
                else if (keyword == StringResolver.ResolveString(-1736911575))
                {
                    // Segment records bypass the extents window.
                    ReadSegments(fields, line, drawing.Entities);
                }
                else if (keyword == StringResolver.ResolveString(-1736911388))
                {
                    // Arc outlines, like lines, need both end points inside the window.
                    AddArc(fields, drawing.Entities, min, max, markEndpoints, endpoints);
                }
                else if (keyword == StringResolver.ResolveString(-1736911151))
                {
                    int start = line.IndexOf(StringResolver.ResolveString(-1736869976)) + 1;
                    // The font name is the text after the marker, passed through
                    // PathText.CleanText.
                    string name = PathText.CleanText(line.Substring(start), StringResolver.ResolveString(-1736912501));
                    // Only the first font record for an index counts. Later records with the same
                    // index are ignored, so a name and its data cannot be replaced.
                    if (!fontNames.ContainsKey(int.Parse(fields[1])))
                    {
                        fontNames.Add(int.Parse(fields[1]), name);
                        byte[] data = new byte[0];
                        if (fileType == filetypes.pdf)
                        {
                            // For PDF, the converter may leave a font file for this index beside
                            // its output. The file is read into the entity and then deleted; a
                            // failed delete is ignored so the load goes on.
                            string fontFile = Path.GetDirectoryName(outputPath) + StringResolver.ResolveString(-1736853764) + fields[1] + StringResolver.ResolveString(-1736904724);
                            if (File.Exists(fontFile))
                            {
                                data = File.ReadAllBytes(fontFile);
                                try
                                {
                                    File.Delete(fontFile);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        // The font becomes an ImageElement entity so that ExpandEntities, walking
                        // the list in order, can register it before the texts that use it.
                        drawing.Entities.Add(new ImageElement(name, data));
                    }
                }
                else if (keyword == StringResolver.ResolveString(-1736900786))
                {
                    string fontName = null;
                    // fields[8] holds the font index; an unknown index leaves fontName null.
                    fontNames.TryGetValue(int.Parse(fields[8]), out fontName);
                    PathText text = PathText.ParseRecord(fields, line, fontName, fileType == filetypes.pdf);
                    // Scaling happens about the text's origin: moving the origin to zero, scaling
                    // and moving back keeps it fixed. With 0.87, a text 10 units long ends 8.7
                    // long from the same origin.
                    if (textScale != 1d)
                    {
                        Point2D2 origin = text.Origin;
                        text.Translate(-origin);
                        text.Scale(textScale);
                        text.Translate(origin);
                    }
                    // For PDF, a nonzero fields[15] attaches a contour group built from the
                    // current hatch lines and repeat.
                    if (fileType == filetypes.pdf && Convert.ToBoolean(int.Parse(fields[15])))
                    {
                        text.ContourSet = new PathText.ContourGroup(drawing.Hatch.Lines, drawing.Hatch.Repeat);
                    }
                    // A text is kept only when its origin is inside the window; the rest of the
                    // text may extend past the window.
                    if (IsInside(min, max, text.Origin))
                    {
                        drawing.Entities.Add(text);
                    }
                }
                else if (keyword == StringResolver.ResolveString(-1736909004))
                {
                    // Arcs and curves are kept when any one of their reference points lies inside
                    // the window. Their first and last reference points become endpoint markers.
                    ArcElement arc = ArcElement.Parse(fields);
                    List<Point2D2> points = new List<Point2D2>();
                    List<int> indices = new List<int>();
                    arc.CollectReferences(ref points, ref indices, null);
                    foreach (Point2D2 point in points)
                    {
                        if (IsInside(min, max, point))
                        {
                            // The break stops at the first inside point, so the element is added
                            // only once.
                            drawing.Entities.Add(arc);
                            if (markEndpoints)
                            {
                                endpoints[points[0]] = 1;
                                endpoints[points[points.Count - 1]] = 1;
                            }
                            break;
                        }
                    }
                }
                else if (keyword == StringResolver.ResolveString(-1736909142))
                {
                    ReadPath(fields, line, drawing.Hatch, drawing.Entities);
                }
                else if (keyword == StringResolver.ResolveString(-1736911416))
                {
                    adk curve = adk.FromArgs(fields);
                    List<Point2D2> points = new List<Point2D2>();
                    List<int> indices = new List<int>();
                    curve.CollectReferences(ref points, ref indices, null);
                    foreach (Point2D2 point in points)
                    {
                        if (IsInside(min, max, point))
                        {
                            drawing.Entities.Add(curve);
                            if (markEndpoints)
                            {
                                endpoints[points[0]] = 1;
                                endpoints[points[points.Count - 1]] = 1;
                            }
                            break;
                        }
                    }
                }
                else if (keyword == StringResolver.ResolveString(-1736911565))
                {
                    // Path records are parsed with a flag set for DGN input and added without any
                    // window test.
                    bool isDgn = fileType == filetypes.dgn;
                    PathElement element = PathElement.Parse(fields, isDgn);
                    drawing.Entities.Add(element);
                }
                else if (keyword == StringResolver.ResolveString(-1736908952))
                {
                    ReadPolygon(fields, line, drawing.Entities);
                }
                else if (keyword == StringResolver.ResolveString(-1736908933))
                {
                    ReadPolyline(fields, line, drawing.Entities);
                }
                else if (keyword == StringResolver.ResolveString(-1736912575))
                {
                    // A hatch record replaces the current page's clip region. Only path and image
                    // records read after it are clipped by it, and it does not carry over to the
                    // next page.
                    drawing.Hatch = ReadHatch(fields);
                }
                else if (keyword == StringResolver.ResolveString(-1736908852))
                {
                    // The images dictionary spans all pages, so identical image bytes are stored
                    // once per load.
                    ReadImage(fields, line, images, drawing.Entities, drawing.Hatch);
                }
                else if (keyword == StringResolver.ResolveString(-1736908972))
                {
                    // A page break flushes the current page's endpoint markers as VectorElements,
                    // clears them, and starts a new Drawing with fresh layers and hatch. The
                    // window, scales and font table carry over to the new page.
                    if (markEndpoints)
                    {
                        foreach (KeyValuePair<Point2D2, int> endpoint in endpoints)
                        {
                            drawing.Entities.Add(new VectorElement(endpoint.Key));
                        }
                        endpoints.Clear();
                    }
                    drawing = new Drawing();
                    drawings.Add(drawing);
                }
            }
            catch (Exception exception)
            {
                // Any other exception skips just this line.
                if (exception is NotSupportedException || exception is bll)
                {
                    throw;
                }
            }
        }
        reader.Close();
        // The last sheet's endpoint markers are added here, as no break record need follow it.
        if (markEndpoints)
        {
            foreach (KeyValuePair<Point2D2, int> endpoint in endpoints)
            {
                drawing.Entities.Add(new VectorElement(endpoint.Key));
            }
        }

        // A zero drawing scale falls back to the unit scale, or to 0.001 when that is zero as
        // well. Both scales stay 1 when no record sets them.
        if (drawingScale == 0d)
        {
            drawingScale = unitScale == 0d ? 0.001 : unitScale;
        }
        pageCount = drawings.Count;
        // Each page is processed in a set order: reset out-of-range layer indices, scale, offset,
        // clip, filter, then compute bounds. Clipping after scaling keeps the ±limit test in final
        // units.
        foreach (Drawing page in drawings)
        {
            foreach (Element2 entity in page.Entities)
            {
                // Indices beyond the page's layer list become -1, which EnumerateEntities and
                // HasVisibleLayer treat as no layer.
                if (entity.plk >= page.Layers.Count)
                {
                    entity.plk = -1;
                }
            }
            // keepUnits leaves coordinates in converter units; otherwise every entity is
            // multiplied by drawingScale.
            if (drawingScale != 1d && !keepUnits)
            {
                foreach (Element2 entity in page.Entities)
                {
                    entity.Scale(drawingScale);
                }
            }
            if (page.Offset.HasValue)
            {
                foreach (Element2 entity in page.Entities)
                {
                    entity.Translate(page.Offset.Value);
                }
            }
            // Clipping runs only when the scaled window could exceed ±limit. The window used is
            // the last one read, for every page. With the default window, any drawingScale above 1
            // triggers clipping.
            if (min.X * drawingScale < -limit || max.X * drawingScale > limit || min.Y * drawingScale < -limit || max.Y * drawingScale > limit)
            {
                page.Entities = ClipEntities(page.Entities, limit);
            }
            page.Entities = FilterEntities(page.Entities);
            // An empty layer list is stored as null.
            if (page.Layers.Count < 1)
            {
                page.Layers = null;
            }
            // Tree is built after filtering so that removed entities do not widen it.
            page.Tree = ExpandEntities(page.Entities, false, false, context);
        }
        return drawings;
    }

    /// <summary>
    /// Returns a new list without texts whose size is zero or below, paths with no points in emk,
    /// and arcs with no reference points. All other entities pass through in order. A null list
    /// gives null.
    /// </summary>
    protected static List<Element2> FilterEntities(List<Element2> entities)
    {
        if (entities == null) return null;
        List<Element2> result = new List<Element2>();
        foreach (Element2 entity in entities)
        {
            PathText text = entity as PathText;
            if (text != null && text.Size <= 0f)
            {
                continue;
            }
            PathElement path = entity as PathElement;
            if (path != null && path.emk.Count == 0)
            {
                continue;
            }
            ArcElement arc = entity as ArcElement;
            if (arc != null)
            {
                List<Point2D2> points = new List<Point2D2>();
                List<int> indices = new List<int>();
                arc.CollectReferences(ref points, ref indices, null);
                if (points.Count == 0)
                {
                    continue;
                }
            }
            result.Add(entity);
        }
        return result;
    }

    /// <summary>
    /// Keeps entities whose Emit bounds lie strictly within ±limit on both axes. An entity touching
    /// or crossing the limit is dropped whole, not cut.
    /// </summary>
    protected static List<Element2> ClipEntities(List<Element2> entities, double limit)
    {
        if (entities == null) return null;
        List<Element2> result = new List<Element2>();
        foreach (Element2 entity in entities)
        {
            BoundingBox3 box = new BoundingBox3();
            entity.Emit(box);
            if (box.dxv.X > -limit && box.dxv.Y > -limit && box.dxw.X < limit && box.dxw.Y < limit)
            {
                result.Add(entity);
            }
        }
        return result;
    }

    internal static filetypes GetFileType(string filename)
    {
        // Matching uses the lower-cased extension with its leading dot, as Path.GetExtension
        // returns it. Anything unmatched, including a name with no extension, is unknown.
        string extension = Path.GetExtension(filename.ToLower());
        if (extension == StringResolver.ResolveString(-1736923923)) return filetypes.dwg;
        if (extension == StringResolver.ResolveString(-1736851060)) return filetypes.dwfx;
        if (extension == StringResolver.ResolveString(-1736909125)) return filetypes.dgn;
        if (extension == StringResolver.ResolveString(-1736848579)) return filetypes.pdf;
        if (extension == StringResolver.ResolveString(-1736909170)) return filetypes.dvg;
        if (extension == StringResolver.ResolveString(-1736906331)) return filetypes.dvgz;
        if (extension == StringResolver.ResolveString(-1736909183)) return filetypes.dxf;
        return filetypes.unknown;
    }

    /// <summary>
    /// Parses an already loaded XML root into the drawing with an empty mapping table; the detected
    /// file type is discarded.
    /// </summary>
    public static void LoadXmlDrawing(XElement root, ref Drawing drawing, Func<string, bool> filter)
    {
        filetypes fileType;
        bco.ParseDocument(root, ref drawing, out fileType, new Dictionary<string, string[]>(), filter);
    }

    /// <summary>
    /// Reads raw lines up to one equal to the group end marker, or to the end of input, and
    /// consumes the end line. Only line and arc records are kept, under the same window and
    /// endpoint rules as the main loop. The group takes plj and plk from its first member; an empty
    /// group gives null, which the caller skips.
    /// </summary>
    internal static GroupElement ReadTextEntities(TextReader reader, Point2D2 min, Point2D2 max, bool markEndpoints, Dictionary<Point2D2, int> endpoints)
    {
        string line = reader.ReadLine();
        List<Element2> entities = new List<Element2>();
        while (line != null && line != StringResolver.ResolveString(-1736912266))
        {
            string[] fields = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length >= 1)
            {
                if (fields[0] == StringResolver.ResolveString(-1736924084))
                {
                    AddLine(fields, entities, min, max, markEndpoints, endpoints);
                }
                else if (fields[0] == StringResolver.ResolveString(-1736911388))
                {
                    AddArc(fields, entities, min, max, markEndpoints, endpoints);
                }
            }
            line = reader.ReadLine();
        }
        if (entities.Count > 0)
            return new GroupElement(entities, entities[0].plj, entities[0].plk);
        return null;
    }

    /// <summary>
    /// Endpoints are marked only for kept lines, and the same point from different lines shares one
    /// marker key.
    /// </summary>
    private static void AddLine(string[] fields, List<Element2> entities, Point2D2 min, Point2D2 max, bool markEndpoints, Dictionary<Point2D2, int> endpoints)
    {
        LineElement line = LineElement.Parse(fields);
        if (IsInside(min, max, line.ksq) && IsInside(min, max, line.ksr))
        {
            entities.Add(line);
            if (markEndpoints)
            {
                endpoints[line.ksq] = 1;
                endpoints[line.ksr] = 1;
            }
        }
    }

    /// <summary>
    /// Same rules as AddLine: kdz and kea are the two points tested against the window and marked.
    /// </summary>
    private static void AddArc(string[] fields, List<Element2> entities, Point2D2 min, Point2D2 max, bool markEndpoints, Dictionary<Point2D2, int> endpoints)
    {
        ArcOutline2D arc = ArcOutline2D.ked(fields);
        if (IsInside(min, max, arc.kdz) && IsInside(min, max, arc.kea))
        {
            entities.Add(arc);
            if (markEndpoints)
            {
                endpoints[arc.kdz] = 1;
                endpoints[arc.kea] = 1;
            }
        }
    }

    /// <summary>
    /// Replaces the path's points with all contours joined in order, and refills eml from awp.mxa
    /// over the same contours. Both lists are cleared first so no earlier geometry remains.
    /// Example: contours of 4 and 3 points give seven points in emk.
    /// </summary>
    private static void SetContours(PathElement path, List<List<Point2D2>> contours)
    {
        path.emk.Clear();
        path.eml.Clear();
        foreach (List<Point2D2> contour in contours)
        {
            path.emk.AddRange(contour);
        }
        foreach (int index in awp.mxa(contours, default(pp)))
        {
            path.eml.Add(index);
        }
    }

    private static void ReadPolyline(string[] fields, string line, List<Element2> entities)
    {
        string[] parts = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        // fields[2] supplies both style arguments, fields[1] the layer and fields[3] the width.
        PathElement path = new PathElement(int.Parse(fields[2]), int.Parse(fields[2]), double.Parse(fields[3], NumberFormat.qfs), int.Parse(fields[1]), null, false, null);
        int first = 0;
        // parts[0] is the header, so the point runs start at index 1.
        for (int i = 1; i < parts.Length; i++)
        {
            string[] coordinates = parts[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < coordinates.Length; j += 2)
            {
                path.emk.Add(new Point2D2(double.Parse(coordinates[j], NumberFormat.qfs), double.Parse(coordinates[j + 1], NumberFormat.qfs)));
            }
            // Index pairs link consecutive points inside each run only, never the last point of
            // one run to the first of the next. Runs of 3 and 2 points give pairs (0,1), (1,2) and
            // (3,4).
            for (int k = first; k < path.emk.Count - 1; k++)
            {
                path.emm.Add(k);
                path.emm.Add(k + 1);
            }
            first = path.emk.Count;
        }
        path.emr = Convert.ToBoolean(int.Parse(fields[4]));
        path.ems = (PathElement.lt)int.Parse(fields[5]);
        entities.Add(path);
    }

    private static void SubdivideBezier(Point2D2 p0, Point2D2 p1, Point2D2 p2, Point2D2 p3, PathElement path, double tolerance, int depth)
    {
        double length = p0.ovq(p3);
        // distance1 and distance2 are the absolute cross products of the chord p0→p3 with p0→p1
        // and p0→p2. Each equals that control point's distance from the chord line times the
        // chord's length.
        double distance1 = Math.Abs((p3.X - p0.X) * (p0.Y - p1.Y) - (p0.X - p1.X) * (p3.Y - p0.Y));
        double distance2 = Math.Abs((p3.X - p0.X) * (p0.Y - p2.Y) - (p0.X - p2.X) * (p3.Y - p0.Y));
        // The sum is divided by p0.ovq(p3) plus 1e-9, which avoids division by zero when the ends
        // meet. Above tolerance the curve is split, down to depth 12, so one curve yields at most
        // 4096 points.
        if ((distance1 + distance2) / (length + 1e-09) > tolerance && depth < 12)
        {
            // De Casteljau split at t = 0.5: middle lies on the curve, and each half gets its own
            // control points.
            Point2D2 m01 = (p0 + p1) / 2d;
            Point2D2 m12 = (p1 + p2) / 2d;
            Point2D2 m23 = (p2 + p3) / 2d;
            Point2D2 m012 = (m01 + m12) / 2d;
            Point2D2 m123 = (m12 + m23) / 2d;
            Point2D2 middle = (m012 + m123) / 2d;
            // The left half is done first so that points are appended in curve order.
            SubdivideBezier(p0, m01, m012, middle, path, tolerance, depth + 1);
            SubdivideBezier(middle, m123, m23, p3, path, tolerance, depth + 1);
            return;
        }
        // Only the end point of each flat piece is added, so the caller must already have placed
        // p0 in the path.
        path.emk.Add(p3);
    }

    private static void ReadPath(string[] fields, string line, HatchPattern hatch, List<Element2> entities)
    {
        // Header fields: fields[1] is the layer, fields[2] the style used for both style
        // arguments, fields[3] the width and fields[4] the close mode.
        int style = int.Parse(fields[2]);
        double width = double.Parse(fields[3], NumberFormat.qfs);
        int layer = int.Parse(fields[1]);
        int closeMode = int.Parse(fields[4]);
        // Segments are separated by colons, and the first, the header, is skipped. Each segment
        // holds a command token, a start point, then that command's points.
        string[] segments = line.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        List<PathElement> paths = new List<PathElement>();
        PathElement current = new PathElement(style, style, width, layer, null, false, null);
        foreach (string segment in segments.Skip(1))
        {
            string[] parts = segment.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            string command = parts[0];
            Point2D2 start = new Point2D2(double.Parse(parts[1], NumberFormat.qfs), double.Parse(parts[2], NumberFormat.qfs));
            // kindChanged is true when a line command follows a curve piece, or a curve command
            // follows a non-curve piece, so each piece holds one kind only. emt marks a curve
            // piece.
            bool kindChanged;
            if (command == StringResolver.ResolveString(-1736924084) && current.emt)
            {
                kindChanged = true;
            }
            else if (command == StringResolver.ResolveString(-1736909164))
            {
                kindChanged = !current.emt;
            }
            else
            {
                kindChanged = false;
            }
            // continues is true when this segment starts exactly at the current piece's last
            // point.
            bool continues = current.emk.Count > 0 && current.emk[current.emk.Count - 1] == start;
            if (current.emk.Count > 0)
            {
                // A new piece begins on a change of kind or a gap, and a gap is bridged rather
                // than left open. After a curve piece, the new piece starts at that curve's last
                // point; after a line piece, the old piece is extended to the new start. The start
                // point is then added either way, so adjacent pieces always share a point.
                if (kindChanged || !continues)
                {
                    PathElement previous = current;
                    paths.Add(current);
                    current = new PathElement(style, style, width, layer, null, false, null);
                    if (!continues)
                    {
                        if (previous.emt)
                        {
                            current.emk.Add(previous.emk.Last());
                        }
                        else
                        {
                            previous.emk.Add(start);
                        }
                    }
                    continues = false;
                }
            }
            if (!continues)
            {
                current.emk.Add(start);
            }
            if (command == StringResolver.ResolveString(-1736924084))
            {
                current.emt = false;
                // A line command adds every coordinate pair after the start.
                for (int i = 3; i < parts.Length; i += 2)
                {
                    current.emk.Add(new Point2D2(double.Parse(parts[i], NumberFormat.qfs), double.Parse(parts[i + 1], NumberFormat.qfs)));
                }
            }
            else if (command == StringResolver.ResolveString(-1736909164))
            {
                current.emt = true;
                Point2D2 control1 = new Point2D2(double.Parse(parts[3], NumberFormat.qfs), double.Parse(parts[4], NumberFormat.qfs));
                Point2D2 control2 = new Point2D2(double.Parse(parts[5], NumberFormat.qfs), double.Parse(parts[6], NumberFormat.qfs));
                Point2D2 end = new Point2D2(double.Parse(parts[7], NumberFormat.qfs), double.Parse(parts[8], NumberFormat.qfs));
                // A rough length picks the flatness tolerance: half the sum of the chord and the
                // three control-polygon legs, as measured by ovr. Under 3 uses 0.35, under 10 uses
                // 0.2, under 25 uses 0.1, and longer curves use 0.01, so shorter curves are split
                // less finely.
                double approximateLength = (start.ovr(end) + start.ovr(control1) + control1.ovr(control2) + control2.ovr(end)) / 2d;
                double tolerance = 0.01;
                if (approximateLength < 3d)
                {
                    tolerance = 0.35;
                }
                else if (approximateLength < 10d)
                {
                    tolerance = 0.2;
                }
                else if (approximateLength < 25d)
                {
                    tolerance = 0.1;
                }
                SubdivideBezier(start, control1, control2, end, current, tolerance, 0);
            }
        }
        // The last open piece is kept when it has points.
        if (current.emk.Count > 0)
        {
            paths.Add(current);
        }
        foreach (PathElement path in paths)
        {
            // Close mode 2 extends both ends of a piece outward by emq × 0.5, along the direction
            // from the second point to the first and from the second-to-last point to the last.
            // The NaN check skips this when owa leaves a NaN X component.
            if (closeMode == 2)
            {
                Point2D2 startDirection = path.emk[0] - path.emk[1];
                startDirection.owa();
                Point2D2 endDirection = path.emk[path.emk.Count - 1] - path.emk[path.emk.Count - 2];
                endDirection.owa();
                if (!double.IsNaN(startDirection.X) && !double.IsNaN(endDirection.X))
                {
                    path.emk[0] += startDirection * path.emq * 0.5;
                    path.emk[path.emk.Count - 1] += endDirection * path.emq * 0.5;
                }
            }
            // Only close mode 1 marks the piece closed.
            closeMode = closeMode != 1 ? 0 : closeMode;
            path.emr = Convert.ToBoolean(closeMode);
            // Each piece is then clipped against the page's hatch region.
            ClipToHatch(path, hatch, entities);
        }
    }

    /// <summary>
    /// Each semicolon-separated run after the header becomes a chain of separate LineElements
    /// between consecutive points, all taking fields[1] and fields[2] as their integer arguments. A
    /// run of n points gives n - 1 lines, and a one-point run gives none.
    /// </summary>
    private static void ReadSegments(string[] fields, string line, List<Element2> entities)
    {
        string[] parts = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < parts.Length; i++)
        {
            string[] coordinates = parts[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < coordinates.Length - 2; j += 2)
            {
                LineElement segment = new LineElement(new Point2D2(double.Parse(coordinates[j], NumberFormat.qfs), double.Parse(coordinates[j + 1], NumberFormat.qfs)), new Point2D2(double.Parse(coordinates[j + 2], NumberFormat.qfs), double.Parse(coordinates[j + 3], NumberFormat.qfs)), int.Parse(fields[1]), int.Parse(fields[2]), null);
                entities.Add(segment);
            }
        }
    }

    /// <summary>
    /// Every semicolon-separated part, the header part included, holds one contour. Token 5 of a
    /// part is its point count, one token is skipped, and the coordinates start at token 7, so a
    /// count of 3 reads x, y pairs from tokens 7 to 12. Style, layer and width come from fields[1]
    /// to fields[4].
    /// </summary>
    private static void ReadPolygon(string[] fields, string line, List<Element2> entities)
    {
        string[] parts = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        PathElement path = new PathElement(int.Parse(fields[1]), int.Parse(fields[2]), double.Parse(fields[3], NumberFormat.qfs), int.Parse(fields[4]), null, false, null);
        List<List<Point2D2>> contours = new List<List<Point2D2>>();
        for (int i = 0; i < parts.Length; i++)
        {
            string[] values = parts[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            int countIndex = 5;
            int count = int.Parse(values[countIndex]);
            contours.Add(new List<Point2D2>());
            for (int j = 0; j < count; j++)
            {
                contours[i].Add(new Point2D2(double.Parse(values[countIndex + 2 + j * 2], NumberFormat.qfs), double.Parse(values[countIndex + 3 + j * 2], NumberFormat.qfs)));
            }
        }
        SetContours(path, contours);
        entities.Add(path);
    }

    /// <summary>
    /// Reads the repeat count from fields[1], then coordinate pairs, with a marker token opening
    /// each new contour. Example: tokens kw 2 M 0 0 1 0 M 5 5 6 6 give Repeat 2 and contours
    /// [(0,0), (1,0)] and [(5,5), (6,6)].
    /// </summary>
    private static HatchPattern ReadHatch(string[] fields)
    {
        HatchPattern hatch = new HatchPattern();
        hatch.Repeat = int.Parse(fields[1]);
        for (int i = 0; 2 + i + 1 < fields.Length; i += 2)
        {
            if (fields[2 + i] == StringResolver.ResolveString(-1736909079))
            {
                hatch.Lines.Add(new List<Point2D2>());
                // i++ steps past the marker so the pair read below starts after it. The first pair
                // must follow a marker; otherwise Lines is empty, the index throws, and LoadFile's
                // catch drops the whole record with drawing.Hatch unchanged.
                i++;
            }
            hatch.Lines[hatch.Lines.Count - 1].Add(new Point2D2(double.Parse(fields[2 + i], NumberFormat.qfs), double.Parse(fields[2 + i + 1], NumberFormat.qfs)));
        }
        return hatch;
    }

    private static void EmitPath(PathElement path, List<Element2> entities)
    {
        // A zero-width path is broken into one LineElement per consecutive pair of points, keeping
        // plj and plk; the PathElement itself is not added.
        if (path.emq == 0d)
        {
            for (int i = 0; i < path.emk.Count - 1; i++)
            {
                LineElement segment = new LineElement(path.emk[i], path.emk[i + 1], path.plj, path.plk, null);
                entities.Add(segment);
            }
            return;
        }
        // Wider paths keep their points and get index pairs appended to emm, so four points give
        // 0,1,1,2,2,3. A path whose last point equals its first is marked closed.
        for (int i = 0; i < path.emk.Count - 1; i++)
        {
            path.emm.Add(i);
            path.emm.Add(i + 1);
        }
        if (path.emk[0] == path.emk[path.emk.Count - 1])
        {
            path.emr = true;
        }
        entities.Add(path);
    }

    /// <summary>
    /// Turns a wide stroke into a filled outline and intersects it with the hatch region. The
    /// outline runs along the right side forward, then the optional end cap, then the left side
    /// backward, forming one ring. Intersecting that ring with the hatch lines through eyx gives
    /// the contours stored back on the path.
    /// </summary>
    private static void OutlineStroke(PathElement path, HatchPattern hatch, List<Element2> entities)
    {
        List<Point2D2> leftSide = new List<Point2D2>();
        List<Point2D2> outline = new List<Point2D2>();
        // Cap resolution grows with the square root of the width: width 9 gives 12 cap points
        // spaced π/13 apart, with the two side points left out.
        int capSteps = (int)(Math.Sqrt(path.emq) * 4d);
        float capStep = (float)(Math.PI / (capSteps + 1));
        path.emm.Clear();
        Point2D2 leftStart = new Point2D2(0d, 0d);
        Point2D2 rightStart = new Point2D2(0d, 0d);
        Point2D2 leftEnd = new Point2D2(0d, 0d);
        Point2D2 rightEnd = new Point2D2(0d, 0d);
        Point2D2 offset = new Point2D2(0d, 0d);
        Point2D2 from = new Point2D2(0d, 0d);
        Point2D2 to = new Point2D2(0d, 0d);
        bool reachedEnd = false;
        for (int i = 0; i < path.emk.Count - 1; i++)
        {
            from = path.emk[i];
            to = path.emk[i + 1];
            // Zero-length segments are skipped by advancing i; if that runs past the end, the loop
            // stops with the sides gathered so far.
            while (from == to)
            {
                // A two-point path whose points coincide has no direction. When closed it becomes
                // a circle of diameter emq with (int)(√emq × 8) points, clipped to the hatch; when
                // open, nothing is added.
                if (path.emk.Count == 2)
                {
                    if (path.emr)
                    {
                        int steps = (int)(Math.Sqrt(path.emq) * 8d);
                        float step = (float)(2d * Math.PI / steps);
                        for (int k = 0; k < steps; k++)
                        {
                            float x = (float)(path.emk[i].X + path.emq * 0.5 * Math.Cos(k * step));
                            float y = (float)(path.emk[i].Y + path.emq * 0.5 * Math.Sin(k * step));
                            leftSide.Add(new Point2D2(x, y));
                        }
                        PathIndex circle = new PathIndex(new List<List<Point2D2>> { leftSide });
                        PathIndex pattern = new PathIndex(hatch.Lines);
                        List<List<Point2D2>> circleContours = pattern.eyx(circle, hatch.Repeat, false, hatch.Detail).eyu();
                        SetContours(path, circleContours);
                        entities.Add(path);
                    }
                    return;
                }
                i++;
                if (i + 1 > path.emk.Count - 1)
                {
                    reachedEnd = true;
                    break;
                }
                from = path.emk[i];
                to = path.emk[i + 1];
            }
            if (reachedEnd)
            {
                break;
            }
            // offset is scaled by emq × 0.5. The left points add it and the right points subtract
            // it, so the two sides mirror each other around the centre line.
            offset = Point2D2.owa((to - from).tlu) * path.emq * 0.5;
            offset.Y = -offset.Y;
            leftStart = from + offset;
            rightStart = from - offset;
            // A start cap is drawn only for closed paths, before the first right-side point. It
            // sweeps from angle + capSteps × capStep down to angle + capStep around the first
            // point.
            if (path.emr && i == 0)
            {
                Point2D2 direction = rightStart - from;
                float angle = (float)Math.Atan2(direction.Y, direction.X);
                for (int k = capSteps; k > 0; k--)
                {
                    float x = (float)(path.emk[i].X + path.emq * 0.5 * Math.Cos(angle + k * capStep));
                    float y = (float)(path.emk[i].Y + path.emq * 0.5 * Math.Sin(angle + k * capStep));
                    outline.Add(new Point2D2(x, y));
                }
            }
            leftEnd = to + offset;
            rightEnd = to - offset;
            // Right-side points go straight into the outline. Left-side points wait in leftSide
            // and are appended in reverse at the end, so the ring runs forward on one side and
            // back on the other.
            outline.Add(rightStart);
            outline.Add(rightEnd);
            leftSide.Add(leftStart);
            leftSide.Add(leftEnd);
        }
        // The end cap sweeps around the last point starting from the leftEnd direction, using to
        // from the last processed segment.
        if (path.emr)
        {
            Point2D2 direction = leftEnd - to;
            float angle = (float)Math.Atan2(direction.Y, direction.X);
            for (int k = capSteps; k > 0; k--)
            {
                float x = (float)(path.emk[path.emk.Count - 1].X + path.emq * 0.5 * Math.Cos(angle + k * capStep));
                float y = (float)(path.emk[path.emk.Count - 1].Y + path.emq * 0.5 * Math.Sin(angle + k * capStep));
                outline.Add(new Point2D2(x, y));
            }
        }
        for (int k = leftSide.Count - 1; k > -1; k--)
        {
            outline.Add(leftSide[k]);
        }
        PathIndex shape = new PathIndex(new List<List<Point2D2>> { outline });
        PathIndex clip = new PathIndex(hatch.Lines);
        List<List<Point2D2>> contours = clip.eyx(shape, hatch.Repeat, false, hatch.Detail).eyu();
        SetContours(path, contours);
        entities.Add(path);
    }

    private static void ClipToHatch(PathElement path, HatchPattern hatch, List<Element2> entities)
    {
        if (hatch.Lines.Count > 0)
        {
            // jhf compares the path with the clip lines. A result of 1 emits the path whole, -1
            // drops it when it has no width, and any other result goes on to the widened test.
            int state = GeometryHelper.jhf(path.emk, hatch.Lines, hatch.Repeat);
            if (state == -1 && path.emq == 0d)
            {
                return;
            }
            if (state == 1)
            {
                EmitPath(path, entities);
                return;
            }
            // The clip region is widened by half the stroke width plus 0.001 before the path is
            // tested again: width 4 gives a margin of 2.001, and a zero-width path gives 0.001.
            float margin = (float)(path.emq == 0d ? 0.001 : path.emq / 2d + 0.001);
            // The widened lines are cached on the hatch and rebuilt only when the margin differs
            // from the stored Spacing, so consecutive paths of equal width share one widening.
            if (hatch.CachedLines.Count == 0 || margin != hatch.Spacing)
            {
                hatch.Spacing = margin;
                PathIndex pattern = new PathIndex(hatch.Lines);
                hatch.CachedLines = pattern.eza(margin, hatch.Detail, EndType.OpenButt, default(CornerStyle)).eyu();
            }
            int inflatedState = GeometryHelper.jhf(path.emk, hatch.CachedLines, hatch.Repeat);
            if (inflatedState == -1)
            {
                return;
            }
            if (inflatedState == 1)
            {
                EmitPath(path, entities);
                return;
            }
            // A stroke wider than 5 that is partly inside is outlined and clipped as an area.
            if (path.emq > 5d && inflatedState == 0)
            {
                OutlineStroke(path, hatch, entities);
                return;
            }
            if (inflatedState == 0)
            {
                PathIndex shape = new PathIndex(path.emk);
                PathIndex clip = new PathIndex(hatch.Lines);
                // A thinner stroke is cut by eyx with true into pieces. Each piece becomes a new
                // PathElement with the source path's plj, emn, width and layer and is emitted on
                // its own. If clipping yields nothing, the stroke is outlined instead.
                List<List<Point2D2>> pieces = clip.eyx(shape, hatch.Repeat, true, hatch.Detail).eyu();
                if (pieces.Count == 0)
                {
                    OutlineStroke(path, hatch, entities);
                    return;
                }
                for (int i = 0; i < pieces.Count; i++)
                {
                    PathElement piece = new PathElement(path.plj, path.emn, path.emq, path.plk, null, false, null);
                    piece.emk = pieces[i];
                    EmitPath(piece, entities);
                }
                return;
            }
        }
        else
        {
            // Without a clip region every path is emitted unchanged.
            EmitPath(path, entities);
        }
    }

    private static void ReadImage(string[] fields, string line, Dictionary<string, byte[]> images, List<Element2> entities, HatchPattern hatch)
    {
        List<List<Point2D2>> clipLines = hatch.Lines;
        int start = line.IndexOf(StringResolver.ResolveString(-1736869976)) + 1;
        string imageFile = line.Substring(start);
        // An image whose file is missing is skipped silently.
        if (File.Exists(imageFile))
        {
            PathElement image = PathElement.Parse(fields, false);
            int pointCount = int.Parse(fields[5]);
            int ringCount = int.Parse(fields[6]);
            // Texture coordinates start after the header, the point pairs and ringCount more
            // entries, plus one: 4 points and 1 ring give index 7 + 8 + 1 + 1 = 17.
            int mappingIndex = 7 + pointCount * 2 + ringCount + 1;
            if (clipLines.Count > 0)
            {
                // emk[3], emk[2] and emk[0] define the image frame: the origin, the end of the u
                // edge and the end of the v edge. uAxis and vAxis are the rows of that frame's
                // inverse, so dot products with them give a point's (u, v): origin (0,0), corner
                // (1,0), top (0,1). Example: origin (0,0), corner (4,0) and top (0,2) give
                // determinant 8, uAxis (0.25,0) and vAxis (0,0.5), so point (2,1) maps to
                // (0.5,0.5).
                Point2D2 origin = image.emk[3];
                Point2D2 corner = image.emk[2];
                Point2D2 top = image.emk[0];
                Point2D2 uEdge = corner - origin;
                Point2D2 vEdge = top - origin;
                Point2D2 uNormal = new Point2D2(vEdge.Y, -vEdge.X);
                Point2D2 vNormal = new Point2D2(-uEdge.Y, uEdge.X);
                double inverse = 1d / (uEdge.X * vEdge.Y - vEdge.X * uEdge.Y);
                Point2D2 uAxis = uNormal * inverse;
                Point2D2 vAxis = vNormal * inverse;
                PathIndex shape = new PathIndex(new List<List<Point2D2>>() { image.emk });
                PathIndex clip = new PathIndex(clipLines);
                // The image outline is intersected with the clip region using repeat 0. An empty
                // result drops the image; otherwise each clipped point gets a computed texture
                // coordinate in place of the record's coordinates.
                List<List<Point2D2>> contours = clip.eyx(shape, 0, false, hatch.Detail).eyu();
                SetContours(image, contours);
                if (image.emk.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < image.emk.Count; i++)
                {
                    double u = uAxis.X * (image.emk[i] - origin).X + uAxis.Y * (image.emk[i] - origin).Y;
                    double v = vAxis.X * (image.emk[i] - origin).X + vAxis.Y * (image.emk[i] - origin).Y;
                    Point2D2 mapped = new Point2D2(u, v);
                    image.emp.Add(mapped);
                }
            }
            else
            {
                // Unclipped images take their texture coordinates from the record, one pair per
                // point.
                for (int i = 0; i < pointCount * 2; i += 2)
                {
                    image.emp.Add(new Point2D2(double.Parse(fields[mappingIndex + i], NumberFormat.qfs), double.Parse(fields[mappingIndex + i + 1], NumberFormat.qfs)));
                }
            }
            byte[] data = File.ReadAllBytes(imageFile);
            // Identical file contents share one byte array: the MD5 key finds an earlier copy from
            // any page of this load.
            string key = vo.GetMd5Base64(data);
            byte[] cached;
            if (images.TryGetValue(key, out cached))
            {
                data = cached;
            }
            else
            {
                images.Add(key, data);
            }
            image.emo = data;
            entities.Add(image);
        }
    }

    /// <summary>
    /// Converts each pair of hex digits to a byte, in either letter case: "0aFF" gives {0x0A,
    /// 0xFF}. An odd-length string throws on its final single digit, and a non-hex pair throws a
    /// FormatException.
    /// </summary>
    public static byte[] HexToBytes(string hex)
    {
        return Enumerable.Range(0, hex.Length)
            .Where(i => i % 2 == 0)
            .Select(i => Convert.ToByte(hex.Substring(i, 2), 16))
            .ToArray();
    }

    /// <summary>
    /// Bounds are inclusive, so points on the window edge count as inside.
    /// </summary>
    private static bool IsInside(Point2D2 min, Point2D2 max, Point2D2 point)
    {
        return point.X >= min.X && point.Y >= min.Y && point.X <= max.X && point.Y <= max.Y;
    }

    /// <summary>
    /// Settings shared by the file writers: indented output, no XML declaration, UTF-8 without a
    /// byte-order mark, and newlines in text replaced by the configured newline string.
    /// </summary>
    public static System.Xml.XmlWriterSettings CreateXmlSettings()
    {
        return new System.Xml.XmlWriterSettings()
        {
            Indent = true,
            IndentChars = StringResolver.ResolveString(-1736909203),
            OmitXmlDeclaration = true,
            Encoding = new UTF8Encoding(false),
            NewLineChars = StringResolver.ResolveString(-1736853736),
            NewLineHandling = NewLineHandling.Replace
        };
    }

    /// <summary>
    /// When the file name has the extension GetFileType maps to dvgz (case ignored), the XML goes
    /// into a new zip archive. The archive holds one entry named after the file with the dvg
    /// extension. Otherwise the XML is written to the file directly. Either way an existing file is
    /// overwritten.
    /// </summary>
    public static void SaveDrawing(List<Element2> entities, List<LayerInfo> layers, filetypes srcFileType, string filename)
    {
        var settings = CreateXmlSettings();
        if (Path.GetExtension(filename).ToLower() == StringResolver.ResolveString(-1736906331))
        {
            using (var fileStream = new FileStream(filename, FileMode.Create))
            using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
            {
                var innerEntry = archive.CreateEntry(Path.GetFileNameWithoutExtension(filename) + StringResolver.ResolveString(-1736909170), CompressionLevel.Optimal);
                using (var innerStream = innerEntry.Open())
                using (var writer = XmlWriter.Create(innerStream, settings))
                {
                    WriteDrawingXml(writer, entities, layers, srcFileType);
                }
            }
        }
        else
        {
            using (var writer = XmlWriter.Create(filename, settings))
            {
                WriteDrawingXml(writer, entities, layers, srcFileType);
            }
        }
    }

    /// <summary>
    /// Bounds come from output mode, that is from Emit only. A raw string is written before the
    /// root element. The root holds a fixed attribute, the low and high bound corners (each x and y
    /// joined by a separator) and the source type's enum name. Null layer slots are written as
    /// hidden unnamed layers so later layers keep their positions. Entities follow with precision
    /// 5.
    /// </summary>
    public static void WriteDrawingXml(XmlWriter writer, List<Element2> entities, List<LayerInfo> layers, filetypes type)
    {
        BoundingBox3 box = ExpandEntities(entities, false, true, null);
        writer.WriteRaw(StringResolver.ResolveString(-1736865709));
        writer.WriteStartElement(StringResolver.ResolveString(-1736909211));
        writer.WriteAttributeString(StringResolver.ResolveString(-1736859470), StringResolver.ResolveString(-1736847413));
        writer.WriteAttributeString(StringResolver.ResolveString(-1736909233), box.dxv.X.ToString(NumberFormat.qfs) + StringResolver.ResolveString(-1736853839) + box.dxv.Y.ToString(NumberFormat.qfs));
        writer.WriteAttributeString(StringResolver.ResolveString(-1736909220), box.dxw.X.ToString(NumberFormat.qfs) + StringResolver.ResolveString(-1736853839) + box.dxw.Y.ToString(NumberFormat.qfs));
        writer.WriteAttributeString(StringResolver.ResolveString(-1736906194), type.ToString());
        foreach (var layer in layers ?? new List<LayerInfo>())
        {
            (layer ?? new LayerInfo { Name = string.Empty, IsHidden = true }).ToXml().WriteTo(writer);
        }
        foreach (Element2 entity in entities)
        {
            entity.ToXml(true, 5).WriteTo(writer);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
    }

    /// <summary>
    /// Builds the same root as an XElement, without the leading raw text or the type attribute. The
    /// number format is a prefix followed by precision zeros, so 6 appends six zero digits. With
    /// null entities only the fixed attribute is set, and no bounds or layers are added.
    /// </summary>
    public static XElement BuildDrawingXml(List<Element2> entities, List<LayerInfo> layers, int precision)
    {
        var toret = new XElement(StringResolver.ResolveString(-1736909211));
        toret.Add(new XAttribute(StringResolver.ResolveString(-1736859470), StringResolver.ResolveString(-1736847413)));
        if (entities != null)
        {
            string fmt = StringResolver.ResolveString(-1736911596) + new string('0', precision);
            BoundingBox3 box = ExpandEntities(entities, false, true, null);
            toret.Add(new XAttribute(StringResolver.ResolveString(-1736909233), box.dxv.X.ToString(fmt, NumberFormat.qfs) + StringResolver.ResolveString(-1736853839) + box.dxv.Y.ToString(fmt, NumberFormat.qfs)));
            toret.Add(new XAttribute(StringResolver.ResolveString(-1736909220), box.dxw.X.ToString(fmt, NumberFormat.qfs) + StringResolver.ResolveString(-1736853839) + box.dxw.Y.ToString(fmt, NumberFormat.qfs)));
            foreach (var layer in layers ?? new List<LayerInfo>())
            {
                toret.Add((layer ?? new LayerInfo { Name = string.Empty, IsHidden = true }).ToXml());
            }
            foreach (Element2 entity in entities)
            {
                toret.Add(entity.ToXml(true, precision));
            }
        }
        return toret;
    }

    /// <summary>
    /// Forwards with a scale of 1.
    /// </summary>
    public static void ConvertFile(string inputFile, string outputFile, bool keepUnits, bool converterFlag, bool readGroups)
    {
        ConvertFile(inputFile, outputFile, keepUnits, converterFlag, 1d, readGroups);
    }

    /// <summary>
    /// Only the first page of a multi-page input is written. Entities are multiplied by scale on
    /// top of the load's own scaling. The built XML text then goes through seven literal
    /// replacements, applied in order so each later one sees the earlier results. The output file
    /// is overwritten.
    /// </summary>
    public static void ConvertFile(string inputFile, string outputFile, bool keepUnits, bool converterFlag, double scale, bool readGroups)
    {
        Drawing drawing = LoadFile(inputFile, false, keepUnits, converterFlag, readGroups, null, false, null)[0];
        foreach (Element2 entity in drawing.Entities)
        {
            entity.Scale(scale);
        }
        string xml = BuildDrawingXml(drawing.Entities, drawing.Layers, 6).ToString()
            .Replace(StringResolver.ResolveString(-1736909231), StringResolver.ResolveString(-1736909398))
            .Replace(StringResolver.ResolveString(-1736909384), StringResolver.ResolveString(-1736909391))
            .Replace(StringResolver.ResolveString(-1736909433), StringResolver.ResolveString(-1736909416))
            .Replace(StringResolver.ResolveString(-1736909330), StringResolver.ResolveString(-1736909338))
            .Replace(StringResolver.ResolveString(-1736909317), StringResolver.ResolveString(-1736909364))
            .Replace(StringResolver.ResolveString(-1736909374), StringResolver.ResolveString(-1736909350))
            .Replace(StringResolver.ResolveString(-1736909521), StringResolver.ResolveString(-1736909536));
        File.WriteAllText(outputFile, xml);
    }

    public static void ConvertFile(string inputFile, string outputFile, bool keepUnits, bool converterFlag, double scale, bool readGroups, bool keepSameScale)
    {
        Drawing drawing = LoadFile(inputFile, false, keepUnits, converterFlag, readGroups, null, false, null)[0];
        foreach (Element2 entity in drawing.Entities)
        {
            entity.Scale(scale);
        }
        string xml = BuildDrawingXml(drawing.Entities, drawing.Layers, 6).ToString()
            .Replace(StringResolver.ResolveString(-1736909231), StringResolver.ResolveString(-1736909398))
            .Replace(StringResolver.ResolveString(-1736909384), StringResolver.ResolveString(-1736909391))
            .Replace(StringResolver.ResolveString(-1736909433), StringResolver.ResolveString(-1736909416))
            .Replace(StringResolver.ResolveString(-1736909330), StringResolver.ResolveString(-1736909338))
            .Replace(StringResolver.ResolveString(-1736909317), StringResolver.ResolveString(-1736909364))
            .Replace(StringResolver.ResolveString(-1736909374), StringResolver.ResolveString(-1736909350))
            .Replace(StringResolver.ResolveString(-1736909521), StringResolver.ResolveString(-1736909536));
        File.WriteAllText(outputFile, xml);
    }

    /// <summary>
    /// Replaces every match of the resolved regular expression in input.
    /// </summary>
    public static string ReplaceByPattern(string input, string replace)
    {
        string pattern = StringResolver.ResolveString(-1736909514);
        return Regex.Replace(input, pattern, replace);
    }

    /// <summary>
    /// Clip region and its settings for one page. Lines holds the contours from a hatch record,
    /// Repeat is passed to every clip and containment call, and Detail to the clipping calls.
    /// CachedLines holds Lines widened by Spacing and is reused by ClipToHatch while the margin
    /// stays the same.
    /// </summary>
    public sealed class HatchPattern
    {
        public float Spacing;
        public List<List<Point2D2>> Lines = new List<List<Point2D2>>();
        public List<List<Point2D2>> CachedLines = new List<List<Point2D2>>();
        public int Repeat = 1;
        public int Detail = 8;
    }

    public sealed class LayerInfo
    {
        public int Index;
        public bool IsHidden;
        public string Name;

        /// <summary>
        /// Joins a prefix, 1 or 0 for hidden, a separator and the name. Every occurrence of that
        /// separator inside the name is replaced by another string.
        /// </summary>
        public override string ToString()
        {
            int hidden = IsHidden ? 1 : 0;
            return StringResolver.ResolveString(-1736912826) + hidden.ToString() + StringResolver.ResolveString(-1736853839) + Name.Replace(StringResolver.ResolveString(-1736853839), StringResolver.ResolveString(-1736862769));
        }

        public XElement ToXml()
        {
            return new XElement(StringResolver.ResolveString(-1736906179),
                new XAttribute(StringResolver.ResolveString(-1736851858), ReplaceByPattern(Name, StringResolver.ResolveString(-1736862769))),
                new XAttribute(StringResolver.ResolveString(-1736906191), IsHidden.ToString()));
        }

        /// <summary>
        /// fields[1] is the index, and the layer is hidden when fields[2] plus fields[3] is above
        /// zero. The name is the rest of the raw line after the marker, spaces kept; with no marker
        /// the whole line is taken.
        /// </summary>
        public static LayerInfo Parse(string[] fields, string line)
        {
            LayerInfo layer = new LayerInfo();
            layer.Index = int.Parse(fields[1], NumberFormat.qfs);
            layer.IsHidden = int.Parse(fields[2], NumberFormat.qfs) + int.Parse(fields[3], NumberFormat.qfs) > 0;
            int start = line.IndexOf(StringResolver.ResolveString(-1736869976)) + 1;
            layer.Name = line.Substring(start);
            return layer;
        }
    }

    /// <summary>
    /// One loaded page: entities, layers indexed by entity plk with possible null slots, the
    /// current hatch clip region, and an optional offset added after scaling. Tree holds the bounds
    /// ExpandEntities computes after filtering.
    /// </summary>
    public sealed class Drawing
    {
        public List<Element2> Entities;
        public bool Flagged;
        public Point2D2? Offset;
        public List<LayerInfo> Layers;
        public HatchPattern Hatch;
        public BoundingBox3 Tree;

        public Drawing()
        {
            Entities = new List<Element2>();
            Layers = new List<LayerInfo>();
            Hatch = new HatchPattern();
        }

        /// <summary>
        /// Stores the given lists themselves and starts with an empty hatch and no offset.
        /// </summary>
        public Drawing(List<Element2> entities, List<LayerInfo> layers)
        {
            Entities = entities;
            Layers = layers;
            Hatch = new HatchPattern();
        }

        /// <summary>
        /// Yields this page's texts with content on visible layers.
        /// </summary>
        public IEnumerable<PathText> EnumerateNamed()
        {
            return EnumerateEntities(Entities, Layers);
        }

        /// <summary>
        /// True when at least one entity has a layer index inside Layers whose entry exists and is
        /// not hidden. Entities without a layer or with out-of-range indices are ignored. Null
        /// Entities or Layers give false, and LoadFile leaves Layers null for pages without layers.
        /// </summary>
        public bool HasVisibleLayer()
        {
            if (Entities == null || Layers == null)
            {
                return false;
            }
            foreach (Element2 entity in Entities)
            {
                if (entity.plk < 0)
                {
                    continue;
                }
                if (entity.plk < Layers.Count)
                {
                    LayerInfo layer = Layers[entity.plk];
                    if (layer == null || layer.IsHidden)
                    {
                        continue;
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// File kinds chosen by GetFileType from the extension. In LoadFile, dvg and dvgz share one
    /// parse route, and dwg and dxf share one converter route.
    /// </summary>
    public enum filetypes
    {
        unknown = 0,
        dwg = 1,
        dgn = 2,
        dwfx = 3,
        pdf = 4,
        dvg = 5,
        dvgz = 6,
        dxf = 7,
    }
}
