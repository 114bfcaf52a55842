/*
 * Turns drawing files into pages of drawing entities and writes entities back out as XML.
 * LoadDrawingPagesCore picks a reader from the file extension. DWFX and DVG/DVGZ are read straight
 * into a single page. PDF, DGN, DWG and DXF come back from TraceToolRunner or ProcessExporter as a
 * text stream, and the first token of each line picks its handler. Parsed pages are then scaled,
 * shifted, trimmed of empty or far-off entities and measured with BuildEntityBounds. Clip regions
 * from a LAYERTABLE record live in the page's ViewSettings and steer ClipShape, BuildThickOutline
 * and ParseHatch for later records.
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

/// <summary>
/// Holds only static members and nested types; PageMarker, ViewSettings and DrawingPage carry the
/// parsed state from one loading step to the next.
/// </summary>
public class DrawingConverter
{
    /// <summary>
    /// Formats that GetFileType recognises from the extension. The value picks the reader branch in
    /// LoadDrawingPagesCore, and WriteDrawingXml writes it through ToString as the filetype
    /// attribute, so renaming a member changes the saved text.
    /// </summary>
    public enum filetypes
    {
        /// <summary>
        /// Returned for any extension GetFileType does not match; LoadDrawingPagesCore throws
        /// NotSupportedException for it.
        /// </summary>
        unknown = 0,
        dwg = 1,
        dgn = 2,
        dwfx = 3,
        pdf = 4,
        dvg = 5,
        /// <summary>
        /// SaveDrawing writes a path with this extension as a zip holding one .dvg entry.
        /// </summary>
        dvgz = 6,
        dxf = 7
    }

    /// <summary>
    /// Lazily yields labels that have text and whose index points at a non-null, visible marker.
    /// The index must be below markers.Count. LoadDrawingPagesCore resets larger indices to -1, so
    /// they are skipped here. When a loaded page has no markers, every index is -1, so markers is
    /// never indexed then. Being an iterator, the filter runs only as the caller enumerates,
    /// against the lists as they are at that moment.
    /// </summary>
    public static IEnumerable<PathLabel> EnumeratePageItems(List<ElementBase> entities, List<PageMarker> markers)
    {
        foreach (ElementBase entity in entities)
        {
            if (!(entity is PathLabel text) || string.IsNullOrEmpty(text.Text) || entity.index < 0 || markers[entity.index] == null || markers[entity.index].IsHidden)
            {
                continue;
            }
            yield return text;
        }
    }

    /// <summary>
    /// Picks a coordinate resolution no finer than 2.54E-05, and coarse enough that the larger side
    /// of bounds spans at most 1.6777215E+07 steps; tolerance is the diagonal of one resolution
    /// square. Example: a 100-wide box keeps 2.54E-05, because 2.54E-05 * 1.6777215E+07 is about
    /// 426. A 1000-wide box gets 1000 / 1.6777215E+07, about 5.96E-05, with a tolerance of about
    /// 8.43E-05.
    /// </summary>
    public static void ComputeScale(BoundingBox2 bounds, out double resolution, out double tolerance)
    {
        resolution = 2.54E-05;
        if (resolution * 1.6777215E+07 < Math.Max(bounds.Size().X, bounds.Size().Y))
        {
            resolution = Math.Max(bounds.Size().X, bounds.Size().Y) / 1.6777215E+07;
        }

        tolerance = Math.Sqrt(2.0) * resolution;
    }

    /// <summary>
    /// Builds the box around a list of entities in one of three ways. With measure set, each entity
    /// only gets ApplyStyle on the shared box. Otherwise, when faceLoader is given, ShapeRecord
    /// entries become font faces keyed by their Label. Later PathLabels whose FontName has a face
    /// get geometry built from it and are included directly. Every other entity, and any entity
    /// whose font step throws, goes through InitStyle. A font must come before its labels in the
    /// list, because faces are collected in the same pass.
    /// </summary>
    public static BoundingBox2 BuildEntityBounds(List<ElementBase> entities, bool skipText, bool measure, FontFaceLoader faceLoader)
    {
        // Faces live only for this call, so each call rebuilds them from the ShapeRecords in the
        // list.
        var fonts = new Dictionary<string, IFontMetrics>();
        var bounds = new BoundingBox2();
        foreach (ElementBase subitem in entities)
        {
            // Exact type test: subclasses of PathLabel are not skipped.
            if (skipText && subitem.GetType() == typeof(PathLabel))
            {
                continue;
            }

            if (measure)
            {
                // Measure mode never touches fonts and skips InitStyle.
                subitem.ApplyStyle(bounds);
                continue;
            }

            if (faceLoader != null)
            {
                try
                {
                    var embeddedFont = subitem as ShapeRecord;
                    if (embeddedFont != null)
                    {
                        // A face that comes back null is not stored, so labels naming that font
                        // fall through to InitStyle.
                        var metrics = (IFontMetrics)faceLoader.CreateFace(embeddedFont.Data, default(LoadFlags));
                        if (metrics != null)
                        {
                            fonts[embeddedFont.Label] = metrics;
                        }
                    }
                    else if (subitem is PathLabel label && fonts.TryGetValue(label.FontName, out var font))
                    {
                        // On this path the label's own glyph geometry sets its style and feeds the
                        // box, and continue skips InitStyle.
                        var labelBounds = label.BuildGeometry(font, true, false, true);
                        label.SetStyle(labelBounds);
                        bounds.Include(labelBounds);
                        continue;
                    }
                }
                catch
                {
                }
            }

            // Reached by non-font entities and by ShapeRecords after their face is stored. Also
            // reached by labels without a known face and by any entity whose font step threw,
            // since the empty catch swallows the error.
            subitem.InitStyle(bounds);
        }

        return bounds;
    }

    /// <summary>
    /// Moves all entities so the measured box's lower-left corner lands on the origin, then clears
    /// their style. Example: a box with Min (10, -5) shifts every entity by (-10, 5). The offset
    /// comes from the whole set's box, so every entity moves by the same amount.
    /// </summary>
    public static void RefreshEntities(List<ElementBase> entities, bool skipText)
    {
        var bounds = BuildEntityBounds(entities, skipText, true, null);
        foreach (ElementBase item in entities)
        {
            item.AddPoint(new Vector2(-bounds.Min.X, -bounds.Min.Y));
            item.ClearStyle();
        }
    }

    /// <summary>
    /// Loads with exportFlag and embedStyles off, no style filter and no font loader; see
    /// LoadDrawingPagesCore for the steps.
    /// </summary>
    public static List<DrawingPage> LoadDrawingPages(string path, bool markEndpoints, bool keepScale, bool saveImages, Dictionary<string, string[]> options)
    {
        var result = LoadDrawingPagesWithFilter(path, markEndpoints, keepScale, false, saveImages, options, false, null);
        return result;
    }

    /// <summary>
    /// Passes splitWords and fullLines as true and dimensionBreak as false, and drops the fileType
    /// and pageCount outputs. With no font loader, label bounds come from InitStyle, except for
    /// DWFX, where the core creates a FrameCodec.
    /// </summary>
    public static List<DrawingPage> LoadDrawingPagesWithFilter(string path, bool markEndpoints, bool keepScale, bool exportFlag, bool saveImages, Dictionary<string, string[]> options, bool embedStyles, Func<string, List<ElementBase>, bool> styleFilter)
    {
        filetypes fileType;
        int pageCount;
        var result = LoadDrawingPagesCore(path, markEndpoints, keepScale, exportFlag, out fileType, out pageCount, saveImages, options, null, true, true, false, embedStyles, styleFilter);
        return result;
    }

    /// <summary>
    /// Reads a drawing into one or more pages. DWFX and DVG/DVGZ are read into the first page and
    /// finished at once. PDF, DGN, DWG and DXF yield a text stream parsed line by line: each line
    /// is split on spaces and commas, dispatched on its first token, and records after a PAGE
    /// record go to a new page. After the stream ends, each page has its indices checked, then
    /// scale, offset, far-entity removal, empty-entity removal and bounds applied in that order.
    /// pageCount stays 1 on the direct paths.
    /// </summary>
    public static List<DrawingPage> LoadDrawingPagesCore(string path, bool markEndpoints, bool keepScale, bool exportFlag, out filetypes fileType, out int pageCount, bool saveImages, Dictionary<string, string[]> options, FontFaceLoader faceLoader, bool splitWords, bool fullLines, bool dimensionBreak, bool embedStyles, Func<string, List<ElementBase>, bool> styleFilter)
    {
        var pages = new List<DrawingPage>();
        // The first page exists before parsing, so records before any PAGE record land on it.
        DrawingPage page = new DrawingPage();
        pages.Add(page);
        pageCount = 1;
        fileType = GetFileType(path);
        // Factor applied to each TEXT label about its own anchor; stays 1.0 unless a branch below
        // changes it.
        double textScale = 1.0;
        // One link group and one open-link stack are shared by every page of the file.
        AnnotationGroup group = new AnnotationGroup();
        List<LinkAnnotation> openLinks = new List<LinkAnnotation>();
        // Filled by the PDF trace step; FONT records look for extracted .ttf files in its
        // directory.
        string tracePath = string.Empty;
        StreamReader streamReader;
        if (fileType == filetypes.pdf)
        {
            // PDF labels are scaled by 0.87, and DGN, DWG and DXF labels by 1.225, in the TEXT
            // case below.
            textScale = 0.87;
            streamReader = TraceToolRunner.TraceImageFile(path, out tracePath, splitWords, fullLines, dimensionBreak, 600, 2E+10);
        }
        else if (fileType == filetypes.dgn)
        {
            textScale = 1.225;
            streamReader = ProcessExporter.ExportSimple(path, exportFlag, 1140, 1.5E+10);
        }
        else if (fileType == filetypes.dwfx)
        {
            if (faceLoader == null)
            {
                // DWFX always gets a font loader, so its page bounds can use glyph geometry.
                faceLoader = new FrameCodec();
            }
            // The package reader fills the page in place; no stream parsing, scaling or offset
            // step runs for DWFX.
            MapPackageLoader.LoadPackage(path, ref page, options, faceLoader, styleFilter);
            page.Entities = FilterVisibleEntities(page.Entities);
            page.Bounds = BuildEntityBounds(page.Entities, false, false, faceLoader);
            return pages;
        }
        else if (fileType == filetypes.dvg || fileType == filetypes.dvgz)
        {
            // The XML reader may overwrite fileType through its out parameter; this branch also
            // returns a single page.
            XmlConfigReader.ParseSection(path, ref page, out fileType, options);
            page.Entities = FilterVisibleEntities(page.Entities);
            page.Bounds = BuildEntityBounds(page.Entities, false, false, faceLoader);
            return pages;
        }
        else if (fileType == filetypes.dwg || fileType == filetypes.dxf)
        {
            textScale = 1.225;
            streamReader = ProcessExporter.ExportWithFlags(path, exportFlag, false, embedStyles, false, 1140, 1.5E+10);
        }
        else
        {
            throw new NotSupportedException("Internal error: the filetype is unknown.");
        }

        // A null reader from either tool is reported as an empty file.
        if (streamReader == null)
        {
            throw new NotSupportedException("The file is empty.");
        }

        // Both default to 1.0, so a file without PLOT records is not rescaled.
        double plotWidth = 1.0;
        double plotHeight = 1.0;
        // Without a BOUNDMIN record the keep-box spans ±1E+13, so IsInside accepts any ordinary
        // coordinate; the same limit drives FilterOutsideEntities.
        double limit = 1E+13;
        Vector2 min = new Vector2(-limit, -limit);
        Vector2 max = new Vector2(limit, limit);
        // fonts maps font ids to names for the whole file. images maps content hashes to hatch
        // image bytes, so repeated images share one array. endpoints acts as a set of line and arc
        // ends for the current page.
        Dictionary<int, string> fonts = new Dictionary<int, string>();
        Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
        Dictionary<Vector2, int> endpoints = new Dictionary<Vector2, int>();
        string line;
        // Each line runs in its own try block. Any exception other than NotSupportedException or
        // ImportException skips that record, and parsing goes on with the next line.
        while ((line = streamReader.ReadLine()) != null)
        {
            try
            {
                string[] parts = line.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 1)
                {
                    continue;
                }

                switch (parts[0])
                {
                    // Error and Warning end the load. The text after the first colon, or the whole
                    // line if it has none, becomes the message: NotSupportedException for errors,
                    // ImportException for warnings. The reader is closed first because the throw
                    // bypasses the close after the loop.
                    case "Error":
                        {
                            int messageStart = line.IndexOf(":") + 1;
                            string message = line.Substring(messageStart);
                            streamReader.Close();
                            throw new NotSupportedException(message);
                        }
                    case "Warning":
                        {
                            int messageStart = line.IndexOf(":") + 1;
                            string message = line.Substring(messageStart);
                            streamReader.Close();
                            throw new ImportException(message);
                        }
                    // Markers are stored at their own index, so the list is padded with nulls
                    // first. Example: with one marker and Index 3, three nulls are added to reach
                    // Count 4, then slot 3 is set. Null slots are skipped by EnumeratePageItems
                    // and HasMarkedEntities, and written as hidden, unnamed markers.
                    case "FONTLAY":
                        {
                            PageMarker marker = PageMarker.Parse(parts, line);
                            while (page.Markers.Count <= marker.Index)
                            {
                                page.Markers.Add(null);
                            }

                            page.Markers[marker.Index] = marker;
                            break;
                        }
                    case "ARTBOX":
                        // Stored now and added to every entity of this page after the plotHeight
                        // scaling, so the offset itself is not scaled.
                        page.Offset = new Vector2(double.Parse(parts[1], Cultures.Numbers), double.Parse(parts[2], Cultures.Numbers));
                        break;
                    case "TRUETEXT":
                        page.Entities.Add(Triangle.Parse(parts));
                        break;
                    case "PLOT_WIDTH":
                        // Precision becomes 5 plus the truncated base-10 logarithm, capped at 8.
                        // Width 50 gives 6, width 1000 gives 8, and width 0.5 gives 5 because
                        // (int) truncates -0.301 to 0. A zero width is skipped, so Log10 is never
                        // asked for zero. A later LAYERTABLE replaces the settings and resets
                        // Precision to 8.
                        plotWidth = double.Parse(parts[1], Cultures.Numbers);
                        if (plotWidth == 0.0)
                        {
                            break;
                        }

                        page.ViewSettings.Precision = Math.Min(8, 5 + (int)Math.Log10(plotWidth));
                        break;
                    case "PLOT_HEIGHTOLD":
                        // Same precision rule as PLOT_WIDTH. The height is also the factor every
                        // entity is scaled by after parsing, unless keepScale is set.
                        plotHeight = double.Parse(parts[1], Cultures.Numbers);
                        if (plotHeight == 0.0)
                        {
                            break;
                        }

                        page.ViewSettings.Precision = Math.Min(8, 5 + (int)Math.Log10(plotHeight));
                        break;
                    case "BOUNDMIN":
                        // Each side is widened by 5 percent of the span, with max computed from
                        // the already widened min. Example: min (0,0) and max (100,100) give min
                        // (-5,-5), then max (105.25,105.25), because the span is now 105. The box
                        // only filters records that come after it.
                        min = new Vector2(double.Parse(parts[1], Cultures.Numbers), double.Parse(parts[2], Cultures.Numbers));
                        max = new Vector2(double.Parse(parts[3], Cultures.Numbers), double.Parse(parts[4], Cultures.Numbers));
                        min += (min - max) * 0.05;
                        max += (max - min) * 0.05;
                        break;
                    case "LAYERPROP":
                        // LAYERPROP records become single line segments, kept only if both ends
                        // are inside the box.
                        AddLineSegment(parts, page.Entities, min, max, markEndpoints, endpoints);
                        break;
                    case "EMBEDEDIMAGE":
                    case "IMAGE":
                        // With saveImages, the nested records up to ENDIMAGE are consumed here
                        // into one CompositeNode. Without it they stay in the stream, and the main
                        // loop handles them through its own cases.
                        if (saveImages)
                        {
                            CompositeNode node = ReadTextEntities(streamReader, min, max, markEndpoints, endpoints);
                            if (node != null)
                            {
                                page.Entities.Add(node);
                            }
                        }
                        break;
                    case "TWOLINE":
                        ParseTwoPointLines(parts, line, page.Entities);
                        break;
                    case "EMBEDLINE":
                        AddArcShape(parts, page.Entities, min, max, markEndpoints, endpoints);
                        break;
                    case "FONT":
                        {
                            int nameStart = line.IndexOf(":") + 1;
                            // The name after the first colon is decoded as UTF-8 by
                            // PathLabel.DecodeLabel. Font ids are file-wide: a repeated id is
                            // ignored, so its ShapeRecord appears once, on the page where the id
                            // first showed up.
                            string fontName = PathLabel.DecodeLabel(line.Substring(nameStart), "UTF-8");
                            if (fonts.ContainsKey(int.Parse(parts[1])))
                            {
                                break;
                            }

                            fonts.Add(int.Parse(parts[1]), fontName);
                            byte[] fontData = new byte[0];
                            if (fileType == filetypes.pdf)
                            {
                                // For PDF, a font file named after the id may sit beside the trace
                                // output; its bytes are taken and the file is deleted, with
                                // deletion errors ignored. Other formats get an empty byte array.
                                string fontFile = Path.GetDirectoryName(tracePath) + "\\" + parts[1] + ".ttf";
                                if (File.Exists(fontFile))
                                {
                                    fontData = File.ReadAllBytes(fontFile);
                                    try
                                    {
                                        File.Delete(fontFile);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            // The ShapeRecord goes into the list before the labels that use it,
                            // which BuildEntityBounds needs because it builds faces in list order.
                            page.Entities.Add(new ShapeRecord(fontName, fontData));
                            break;
                        }
                    case "TEXT":
                        {
                            string fontName = null;
                            // The font id is token 8; an unknown id leaves fontName null.
                            fonts.TryGetValue(int.Parse(parts[8]), out fontName);
                            PathLabel label = PathLabel.ParseRecord(parts, line, fontName, fileType == filetypes.pdf);
                            // Scaling happens about the label's anchor: move it to the origin,
                            // scale, then move it back. Example: an anchor at (10, 20) stays at
                            // (10, 20) after scaling by 1.225.
                            if (textScale != 1.0)
                            {
                                Vector2 position = label.Position;
                                label.AddPoint(-position);
                                label.SetScale(textScale);
                                label.AddPoint(position);
                            }
                            // For PDF, a nonzero integer in token 15 gives the label a layout
                            // built from the current clip regions and mode.
                            if (fileType == filetypes.pdf && Convert.ToBoolean(int.Parse(parts[15])))
                            {
                                label.Layout = new PathLabel.PathGroup(page.ViewSettings.Regions, page.ViewSettings.Mode);
                            }

                            // Labels are kept or dropped by their anchor alone, not by their full
                            // extent.
                            if (IsInside(min, max, label.Position))
                            {
                                page.Entities.Add(label);
                            }
                            break;
                        }
                    case "MLINE":
                        {
                            // The arc is sampled into points and kept as soon as one sample lies
                            // in the box. With markEndpoints, the first and last samples are
                            // recorded. The inner break leaves the foreach, not the switch.
                            EllipticalArc arc = EllipticalArc.Parse(parts);
                            List<Vector2> points = new List<Vector2>();
                            List<int> indices = new List<int>();
                            arc.Collect(ref points, ref indices, null);
                            foreach (Vector2 point in points)
                            {
                                if (IsInside(min, max, point))
                                {
                                    page.Entities.Add(arc);
                                    if (!markEndpoints)
                                    {
                                        break;
                                    }

                                    endpoints[points[0]] = 1;
                                    endpoints[points[points.Count - 1]] = 1;
                                    break;
                                }
                            }
                            break;
                        }
                    case "MPOLY":
                        ParseMultiPolygon(parts, line, page.ViewSettings, page.Entities);
                        break;
                    case "MESH":
                        {
                            // Same rule as MLINE, applied to a cubic curve.
                            CubicBezier curve = CubicBezier.FromStrings(parts);
                            List<Vector2> points = new List<Vector2>();
                            List<int> indices = new List<int>();
                            curve.Collect(ref points, ref indices, null);
                            foreach (Vector2 point in points)
                            {
                                if (IsInside(min, max, point))
                                {
                                    page.Entities.Add(curve);
                                    if (!markEndpoints)
                                    {
                                        break;
                                    }

                                    endpoints[points[0]] = 1;
                                    endpoints[points[points.Count - 1]] = 1;
                                    break;
                                }
                            }
                            break;
                        }
                    case "CIRCLE":
                        {
                            bool isdgn = fileType == filetypes.dgn;
                            // The DGN flag changes how PathShape.Parse reads the record.
                            PathShape shape = PathShape.Parse(parts, isdgn);
                            page.Entities.Add(shape);
                            break;
                        }
                    case "SPLINE":
                        ParseSpline(parts, line, page.Entities);
                        break;
                    case "POLYLINE":
                        ParsePolyline(parts, line, page.Entities);
                        break;
                    case "LAYERTABLE":
                        // Replaces the whole ViewSettings: clip regions and mode come from this
                        // record, Precision resets to 8, and the cached grown regions are dropped.
                        // MPOLY, HATCH and PDF TEXT records after it use the new settings.
                        page.ViewSettings = ParseViewSettings(parts);
                        break;
                    case "HATCH":
                        ParseHatch(parts, line, images, page.Entities, page.ViewSettings);
                        break;
                    case "PAGE":
                        // Endpoint markers are added to the page that is ending, and the set is
                        // cleared so the next page starts empty. The keep-box, fonts, images and
                        // link group carry over to the new page, whose ViewSettings and Offset
                        // start fresh.
                        if (markEndpoints)
                        {
                            foreach (KeyValuePair<Vector2, int> endpoint in endpoints)
                            {
                                page.Entities.Add(new PointShape(endpoint.Key));
                            }

                            endpoints.Clear();
                        }

                        page = new DrawingPage();
                        pages.Add(page);
                        break;
                    case "BITMAP":
                        {
                            Hyperlink hyperlink = Hyperlink.Parse(line, parts);
                            page.Entities.Add(hyperlink);
                            break;
                        }
                    case "XHAIR":
                        {
                            // The shared group is added to the current page each time an XHAIR
                            // record arrives while its Links list is empty.
                            if (EnumHelpers.IsNullOrEmpty(group.Links))
                            {
                                page.Entities.Add(group);
                            }

                            LinkAnnotation link = LinkAnnotation.ParseLink(parts, line);
                            // Links form a tree by level. Level 0 joins the group, and level n
                            // becomes a child of the stack entry at n-1. Then the stack is cut to
                            // length n and the new link is pushed. Example: levels 0,1,1,0 give A
                            // in the group, B and C as children of A, then D in the group with the
                            // stack reset to [D]. A level deeper than the stack allows is attached
                            // nowhere but still pushed.
                            int level = int.Parse(parts[1]);
                            if (level == 0)
                            {
                                group.Links.Add(link);
                            }
                            else if (level <= openLinks.Count)
                            {
                                openLinks[level - 1].children.Add(link);
                            }

                            if (level < openLinks.Count)
                            {
                                openLinks.RemoveRange(level, openLinks.Count - level);
                            }

                            openLinks.Add(link);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Only the two load-ending exception types leave the loop.
                if (ex is NotSupportedException || ex is ImportException)
                {
                    throw ex;
                }
            }
        }

        streamReader.Close();
        // The last page's endpoint markers are added here, as no PAGE record need follow it.
        if (markEndpoints)
        {
            foreach (KeyValuePair<Vector2, int> endpoint in endpoints)
            {
                page.Entities.Add(new PointShape(endpoint.Key));
            }
        }
        // A zero PLOT_HEIGHTOLD falls back to the width, or to 0.001 when the width is also zero.
        if (plotHeight == 0.0)
        {
            plotHeight = plotWidth == 0.0 ? 0.001 : plotWidth;
        }

        pageCount = pages.Count;
        foreach (DrawingPage drawingPage in pages)
        {
            foreach (ElementBase entity in drawingPage.Entities)
            {
                // Indices past the marker list become -1, so later lookups by index stay in range;
                // with no markers, every index ends up -1.
                if (entity.index >= drawingPage.Markers.Count)
                {
                    entity.index = -1;
                }
            }

            // Scaling by 1.0 is skipped; keepScale leaves coordinates as the tool wrote them.
            if (plotHeight != 1.0 && !keepScale)
            {
                foreach (ElementBase entity in drawingPage.Entities)
                {
                    entity.SetScale(plotHeight);
                }
            }

            if (drawingPage.Offset.HasValue)
            {
                foreach (ElementBase entity in drawingPage.Entities)
                {
                    entity.AddPoint(drawingPage.Offset.Value);
                }
            }

            // The test looks at the widened keep-box scaled by plotHeight, not at the entities;
            // the per-entity filter runs only when that box reaches past ±1E+13. Example: with no
            // BOUNDMIN and plotHeight 2, the box is ±2E+13, so filtering runs.
            if (min.X * plotHeight < -limit || max.X * plotHeight > limit || min.Y * plotHeight < -limit || max.Y * plotHeight > limit)
            {
                drawingPage.Entities = FilterOutsideEntities(drawingPage.Entities, limit);
            }

            // Runs after scaling and offset, and before the bounds are measured.
            drawingPage.Entities = FilterVisibleEntities(drawingPage.Entities);
            // An empty marker list becomes null, which EnumeratePageItems never indexes because
            // every index was set to -1 above.
            if (drawingPage.Markers.Count < 1)
            {
                drawingPage.Markers = null;
            }

            // faceLoader is null on the wrapper paths, so label bounds there come from InitStyle.
            drawingPage.Bounds = BuildEntityBounds(drawingPage.Entities, false, false, faceLoader);
        }

        return pages;
    }

    /// <summary>
    /// Returns a new list without entities that would draw nothing: labels with Size zero or less,
    /// PathShapes with no points, and EllipticalArcs whose sampling yields no points. A null input
    /// gives null, and the input list is not changed.
    /// </summary>
    protected static List<ElementBase> FilterVisibleEntities(List<ElementBase> entities)
    {
        if (entities == null)
        {
            return null;
        }

        List<ElementBase> list = new List<ElementBase>();
        foreach (ElementBase item in entities)
        {
            if (item is PathLabel label && label.Size <= 0f)
            {
                continue;
            }

            PathShape shape = item as PathShape;
            if (shape != null && shape.Points.Count == 0)
            {
                continue;
            }

            EllipticalArc arc = item as EllipticalArc;
            if (arc != null)
            {
                List<Vector2> points = new List<Vector2>();
                List<int> indices = new List<int>();
                arc.Collect(ref points, ref indices, null);
                if (points.Count == 0)
                {
                    continue;
                }
            }

            list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Keeps an entity only if its ApplyStyle box lies strictly between -limit and limit on both
    /// axes. Each test is a positive comparison, so a NaN coordinate fails it and the entity is
    /// dropped.
    /// </summary>
    protected static List<ElementBase> FilterOutsideEntities(List<ElementBase> entities, double limit)
    {
        if (entities == null)
        {
            return null;
        }

        List<ElementBase> list = new List<ElementBase>();
        foreach (ElementBase item in entities)
        {
            BoundingBox2 bounds = new BoundingBox2();
            item.ApplyStyle(bounds);
            if (!(bounds.Min.X > -limit))
            {
                continue;
            }

            if (bounds.Min.Y > -limit && bounds.Max.X < limit && bounds.Max.Y < limit)
            {
                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// Maps the lower-cased extension to a filetypes value. It switches on length, then on the
    /// character after the first letter, then compares the whole extension. Example: '.DWG' lowers
    /// to '.dwg', which has length 4 and character 'w' and equals '.dwg', giving dwg. A path with
    /// no extension yields an empty string of length 0, and so unknown.
    /// </summary>
    internal static filetypes GetFileType(string path)
    {
        string text = Path.GetExtension(path.ToLower());
        if (text != null)
        {
            switch (text.Length)
            {
                case 4:
                    switch (text[2])
                    {
                        case 'd':
                            if (text == ".pdf")
                            {
                                return filetypes.pdf;
                            }

                            break;
                        case 'w':
                            if (text == ".dwg")
                            {
                                return filetypes.dwg;
                            }

                            break;
                        case 'g':
                            if (text == ".dgn")
                            {
                                return filetypes.dgn;
                            }

                            break;
                        case 'v':
                            if (text == ".dvg")
                            {
                                return filetypes.dvg;
                            }

                            break;
                        case 'x':
                            if (text == ".dxf")
                            {
                                return filetypes.dxf;
                            }

                            break;
                    }

                    break;
                case 5:
                    switch (text[2])
                    {
                        case 'w':
                            if (text == ".dwfx")
                            {
                                return filetypes.dwfx;
                            }

                            break;
                        case 'v':
                            if (text == ".dvgz")
                            {
                                return filetypes.dvgz;
                            }

                            break;
                    }

                    break;
            }
        }
        return filetypes.unknown;
    }

    /// <summary>
    /// Reads a dvg XML element into page with empty options; the file type the reader reports is
    /// discarded.
    /// </summary>
    public static void LoadXmlDrawing(XElement element, ref DrawingPage page, Func<string, bool> filter)
    {
        filetypes fileType;
        XmlConfigReader.ReadSection(element, ref page, out fileType, new Dictionary<string, string[]>(), filter);
    }

    /// <summary>
    /// Consumes lines up to the ENDIMAGE line. POLYLINE records become single segments and
    /// EMBEDLINE records become arcs, under the same keep-box and endpoint rules as the main loop;
    /// other records are read and dropped. The group takes depth and index from its first member,
    /// and an image with nothing kept gives null. If the stream ends first, line is null and Split
    /// throws, which the caller's per-line catch turns into a skipped record.
    /// </summary>
    internal static CompositeNode ReadTextEntities(TextReader reader, Vector2 min, Vector2 max, bool markEndpoints, Dictionary<Vector2, int> endpoints)
    {
        string line = reader.ReadLine();
        var list = new List<ElementBase>();
        while (line != "ENDIMAGE")
        {
            string[] parts = line.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 1)
            {
                if (parts[0] == "POLYLINE")
                {
                    AddLineSegment(parts, list, min, max, markEndpoints, endpoints);
                }
                else if (parts[0] == "EMBEDLINE")
                {
                    AddArcShape(parts, list, min, max, markEndpoints, endpoints);
                }
            }

            line = reader.ReadLine();
        }

        if (list.Count > 0)
        {
            return new CompositeNode(list, list[0].depth, list[0].index);
        }

        return null;
    }

    /// <summary>
    /// Both ends must lie in the keep-box or the segment is dropped. The endpoint dictionary is
    /// used as a set, so the value 1 means only presence.
    /// </summary>
    private static void AddLineSegment(string[] parts, List<ElementBase> entities, Vector2 min, Vector2 max, bool markEndpoints, Dictionary<Vector2, int> endpoints)
    {
        LineSegment segment = LineSegment.Parse(parts);
        if (!IsInside(min, max, segment.Start) || !IsInside(min, max, segment.End))
        {
            return;
        }

        entities.Add(segment);
        if (markEndpoints)
        {
            endpoints[segment.Start] = 1;
            endpoints[segment.End] = 1;
        }
    }

    /// <summary>
    /// Same rule as AddLineSegment, applied to the arc's start and end points.
    /// </summary>
    private static void AddArcShape(string[] parts, List<ElementBase> entities, Vector2 min, Vector2 max, bool markEndpoints, Dictionary<Vector2, int> endpoints)
    {
        ArcShape arc = ArcShape.Parse(parts);
        if (!IsInside(min, max, arc.StartPoint) || !IsInside(min, max, arc.EndPoint))
        {
            return;
        }

        entities.Add(arc);
        if (markEndpoints)
        {
            endpoints[arc.StartPoint] = 1;
            endpoints[arc.EndPoint] = 1;
        }
    }

    /// <summary>
    /// Replaces the shape's points with all rings joined end to end, and its Triangles with the
    /// indices PointIndexBuilder builds for those rings. An empty ring list leaves both empty.
    /// </summary>
    private static void SetPolygonPoints(PathShape shape, List<List<Vector2>> polygons)
    {
        shape.Points.Clear();
        shape.Triangles.Clear();
        foreach (List<Vector2> polygon in polygons)
        {
            shape.Points.AddRange(polygon);
        }

        foreach (int index in PointIndexBuilder.BuildIndices(polygons, default(RenderMode)))
        {
            shape.Triangles.Add(index);
        }
    }

    /// <summary>
    /// Section 0 of the ';'-split line is the header, read through parts; each later section is a
    /// run of x,y pairs, and edges join consecutive points within a run only. Example: runs of 2
    /// and 3 points give points 0 to 4 and edges (0,1), (2,3), (3,4). parts[2] fills both of the
    /// first two constructor arguments.
    /// </summary>
    private static void ParsePolyline(string[] parts, string line, List<ElementBase> entities)
    {
        string[] sections = line.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        PathShape shape = new PathShape(int.Parse(parts[2]), int.Parse(parts[2]), double.Parse(parts[3], Cultures.Numbers), int.Parse(parts[1]));
        int firstIndex = 0;
        for (int i = 1; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            // An odd count of values makes values[j + 1] throw, and the caller skips the whole
            // record.
            for (int j = 0; j < values.Length; j += 2)
            {
                shape.Points.Add(new Vector2(double.Parse(values[j], Cultures.Numbers), double.Parse(values[j + 1], Cultures.Numbers)));
            }

            for (int k = firstIndex; k < shape.Points.Count - 1; k++)
            {
                shape.Edges.Add(k);
                shape.Edges.Add(k + 1);
            }

            firstIndex = shape.Points.Count;
        }

        shape.Enabled = Convert.ToBoolean(int.Parse(parts[4]));
        shape.Kind = (PathShape.ShapeKind)int.Parse(parts[5]);
        entities.Add(shape);
    }

    /// <summary>
    /// Flattens a cubic curve by halving it until it is flat enough or 12 levels deep, so one curve
    /// adds at most 4096 points. Each cross product divided by the chord length is one control
    /// point's distance from the line through start and end, and flatness is the sum of both. Only
    /// end points are appended, so the caller must already have added start. The 1E-09 keeps a
    /// curve whose start equals its end from dividing by zero.
    /// </summary>
    private static void SubdivideBezier(Vector2 start, Vector2 control1, Vector2 control2, Vector2 end, PathShape shape, double tolerance, int depth)
    {
        double chord = start.DistanceTo(end);
        double deviation1 = Math.Abs((end.X - start.X) * (start.Y - control1.Y) - (start.X - control1.X) * (end.Y - start.Y));
        double deviation2 = Math.Abs((end.X - start.X) * (start.Y - control2.Y) - (start.X - control2.X) * (end.Y - start.Y));
        double flatness = (deviation1 + deviation2) / (chord + 1E-09);
        if (flatness > tolerance && depth < 12)
        {
            // Midpoints of the control polygon, then of those, then split, which is the curve
            // point at t = 0.5 shared by both halves.
            Vector2 mid1 = (start + control1) / 2.0;
            Vector2 mid2 = (control1 + control2) / 2.0;
            Vector2 mid3 = (control2 + end) / 2.0;
            Vector2 mid12 = (mid1 + mid2) / 2.0;
            Vector2 mid23 = (mid2 + mid3) / 2.0;
            Vector2 split = (mid12 + mid23) / 2.0;
            SubdivideBezier(start, mid1, mid12, split, shape, tolerance, depth + 1);
            SubdivideBezier(split, mid23, mid3, end, shape, tolerance, depth + 1);
        }
        else
        {
            shape.Points.Add(end);
        }
    }

    /// <summary>
    /// Turns an MPOLY record into one or more PathShapes. Header tokens give layerIndex, colour,
    /// thickness and capStyle. Each ':'-split segment after the first starts with MOVETO, carrying
    /// a point and more polyline points, or ARCTO, carrying a start, two controls and an end.
    /// Flagged marks a piece built from a curve. A new piece begins when the kind changes or when a
    /// segment does not start at the previous piece's last point. Every finished piece goes through
    /// the cap adjustment and ClipShape.
    /// </summary>
    private static void ParseMultiPolygon(string[] parts, string line, ViewSettings settings, List<ElementBase> entities)
    {
        int colour = int.Parse(parts[2]);
        double thickness = double.Parse(parts[3], Cultures.Numbers);
        int layerIndex = int.Parse(parts[1]);
        int capStyle = int.Parse(parts[4]);
        string[] segments = line.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        List<PathShape> shapes = new List<PathShape>();
        PathShape current = new PathShape(colour, colour, thickness, layerIndex);
        foreach (string segment in segments.Skip(1))
        {
            string[] tokens = segment.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            string command = tokens[0];
            Vector2 point = new Vector2(double.Parse(tokens[1], Cultures.Numbers), double.Parse(tokens[2], Cultures.Numbers));
            bool startsNewPart = (command == "MOVETO" && current.Flagged) || (command == "ARCTO" && !current.Flagged);
            bool connected = current.Points.Count > 0 && current.Points[current.Points.Count - 1] == point;
            // Gaps are bridged rather than left open. After a curve piece, the new piece starts
            // with that piece's last point; otherwise the previous line piece is extended to the
            // new point. connected is then cleared, so the segment's own point is always added and
            // neighbouring pieces share it.
            if (current.Points.Count > 0 && (startsNewPart || !connected))
            {
                PathShape previous = current;
                shapes.Add(current);
                current = new PathShape(colour, colour, thickness, layerIndex);
                if (!connected)
                {
                    if (previous.Flagged)
                    {
                        current.Points.Add(previous.Points.Last());
                    }
                    else
                    {
                        previous.Points.Add(point);
                    }
                }

                connected = false;
            }

            if (!connected)
            {
                current.Points.Add(point);
            }

            if (command == "MOVETO")
            {
                current.Flagged = false;
                for (int i = 3; i < tokens.Length; i += 2)
                {
                    current.Points.Add(new Vector2(double.Parse(tokens[i], Cultures.Numbers), double.Parse(tokens[i + 1], Cultures.Numbers)));
                }
            }
            else if (command == "ARCTO")
            {
                current.Flagged = true;
                Vector2 control1 = new Vector2(double.Parse(tokens[3], Cultures.Numbers), double.Parse(tokens[4], Cultures.Numbers));
                Vector2 control2 = new Vector2(double.Parse(tokens[5], Cultures.Numbers), double.Parse(tokens[6], Cultures.Numbers));
                Vector2 end = new Vector2(double.Parse(tokens[7], Cultures.Numbers), double.Parse(tokens[8], Cultures.Numbers));
                // Tolerance follows a rough length, half of the chord plus the control-polygon
                // length: under 3 gives 0.35, under 10 gives 0.2, under 25 gives 0.1, and anything
                // else 0.01. Example: (0,0), (1,0), (2,0), (3,0) gives (3 + 3) / 2 = 3, so 0.2.
                double dist = (point.LengthTo(end) + point.LengthTo(control1) + control1.LengthTo(control2) + control2.LengthTo(end)) / 2.0;
                double tolerance = 0.01;
                if (dist < 3.0)
                {
                    tolerance = 0.35;
                }
                else if (dist < 10.0)
                {
                    tolerance = 0.2;
                }
                else if (dist < 25.0)
                {
                    tolerance = 0.1;
                }

                SubdivideBezier(point, control1, control2, end, current, tolerance, 0);
            }
        }

        if (current.Points.Count > 0)
        {
            shapes.Add(current);
        }

        foreach (PathShape shape in shapes)
        {
            // Cap style 2 pushes each end outward along its end segment by half the thickness. If
            // either direction comes out NaN, as normalising a zero-length segment can, neither
            // end moves. Example: thickness 4 and a last segment heading along +X moves the last
            // point 2 units further along +X.
            if (capStyle == 2)
            {
                Vector2 startDirection = shape.Points[0] - shape.Points[1];
                startDirection.Normalize();
                Vector2 endDirection = shape.Points[shape.Points.Count - 1] - shape.Points[shape.Points.Count - 2];
                endDirection.Normalize();
                if (!double.IsNaN(startDirection.X) && !double.IsNaN(endDirection.X))
                {
                    shape.Points[0] += startDirection * shape.Thickness * 0.5;
                    shape.Points[shape.Points.Count - 1] += endDirection * shape.Thickness * 0.5;
                }
            }

            // Only cap style 1 sets Enabled; every other style leaves it false.
            int closedFlag = (capStyle != 1) ? 0 : capStyle;
            shape.Enabled = Convert.ToBoolean(closedFlag);
            ClipShape(shape, settings, entities);
        }
    }

    /// <summary>
    /// Each ';' section after the first is a chain of x,y pairs. Every pair of neighbouring points
    /// becomes its own LineSegment with parts[1] and parts[2] from the header. Example: six numbers
    /// give three points and two segments. Nothing here is tested against the keep-box.
    /// </summary>
    private static void ParseTwoPointLines(string[] parts, string line, List<ElementBase> entities)
    {
        string[] sections = line.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < values.Length - 2; j += 2)
            {
                LineSegment segment = new LineSegment(new Vector2(double.Parse(values[j], Cultures.Numbers), double.Parse(values[j + 1], Cultures.Numbers)), new Vector2(double.Parse(values[j + 2], Cultures.Numbers), double.Parse(values[j + 3], Cultures.Numbers)), int.Parse(parts[1]), int.Parse(parts[2]));
                entities.Add(segment);
            }
        }
    }

    /// <summary>
    /// Every ';' section, the first one included, is read as a ring: token 5 holds the point count
    /// and the pairs start at token 7. Example: a count of 3 reads tokens 7 to 12. The rings then
    /// become the shape's points and indices through SetPolygonPoints.
    /// </summary>
    private static void ParseSpline(string[] parts, string line, List<ElementBase> entities)
    {
        string[] sections = line.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        PathShape shape = new PathShape(int.Parse(parts[1]), int.Parse(parts[2]), double.Parse(parts[3], Cultures.Numbers), int.Parse(parts[4]));
        List<List<Vector2>> polygons = new List<List<Vector2>>();
        for (int i = 0; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            int countIndex = 5;
            int pointCount = int.Parse(values[countIndex]);
            polygons.Add(new List<Vector2>());
            for (int j = 0; j < pointCount; j++)
            {
                polygons[i].Add(new Vector2(double.Parse(values[countIndex + 2 + j * 2], Cultures.Numbers), double.Parse(values[countIndex + 3 + j * 2], Cultures.Numbers)));
            }
        }

        SetPolygonPoints(shape, polygons);
        entities.Add(shape);
    }

    /// <summary>
    /// Token 1 is the mode. In the rest, MOVETO opens a new region and each following x,y pair is
    /// added to the newest one. Example: 'LAYERTABLE 1 MOVETO 0 0 10 0 10 10' gives mode 1 and one
    /// region (0,0), (10,0), (10,10). The i++ on MOVETO shifts reading by one token, so the next
    /// pair starts after the keyword.
    /// </summary>
    private static ViewSettings ParseViewSettings(string[] parts)
    {
        ViewSettings settings = new ViewSettings();
        settings.Mode = int.Parse(parts[1]);
        for (int i = 0; 2 + i + 1 < parts.Length; i += 2)
        {
            if (parts[2 + i] == "MOVETO")
            {
                settings.Regions.Add(new List<Vector2>());
                i++;
            }

            settings.Regions[settings.Regions.Count - 1].Add(new Vector2(double.Parse(parts[2 + i], Cultures.Numbers), double.Parse(parts[2 + i + 1], Cultures.Numbers)));
        }

        return settings;
    }

    /// <summary>
    /// A zero-thickness shape is replaced by one LineSegment per neighbouring pair of points,
    /// keeping its depth and index, and the shape itself is not added. A thick shape gets an edge
    /// per neighbouring pair and is added whole. It is forced Enabled when its first and last
    /// points coincide, and otherwise left as it was.
    /// </summary>
    private static void AddShapeOrSegments(PathShape shape, List<ElementBase> entities)
    {
        if (shape.Thickness == 0.0)
        {
            for (int i = 0; i < shape.Points.Count - 1; i++)
            {
                LineSegment item = new LineSegment(shape.Points[i], shape.Points[i + 1], shape.depth, shape.index);
                entities.Add(item);
            }

            return;
        }

        for (int j = 0; j < shape.Points.Count - 1; j++)
        {
            shape.Edges.Add(j);
            shape.Edges.Add(j + 1);
        }

        if (shape.Points[0] == shape.Points[shape.Points.Count - 1])
        {
            shape.Enabled = true;
        }
        else
        {
            shape.Enabled = Convert.ToBoolean(shape.Enabled);
        }

        entities.Add(shape);
    }

    /// <summary>
    /// Replaces a thick polyline's points with a filled outline. Each segment is offset by half the
    /// thickness to both sides; the lower side runs forward and the upper side is appended in
    /// reverse. Enabled shapes get round caps at both ends. The outline is combined with the clip
    /// regions through PathSet.Union under settings.Mode and stored with SetPolygonPoints. Repeated
    /// points are skipped, and a two-point shape whose points coincide becomes a circle when
    /// Enabled and nothing otherwise.
    /// </summary>
    private static void BuildThickOutline(PathShape shape, ViewSettings settings, List<ElementBase> entities)
    {
        List<Vector2> upperSide = new List<Vector2>();
        List<Vector2> outline = new List<Vector2>();
        // Cap points grow with the square root of the thickness. Example: thickness 9 gives 12 cap
        // points spaced pi/13 apart; the side points at 0 and pi are not repeated.
        int capSteps = (int)(Math.Sqrt(shape.Thickness) * 4.0);
        float capAngle = (float)(Math.PI / (capSteps + 1));
        shape.Edges.Clear();
        Vector2 startUpper = new Vector2(0.0, 0.0);
        Vector2 startLower = new Vector2(0.0, 0.0);
        Vector2 offset = new Vector2(0.0, 0.0);
        Vector2 endUpper = new Vector2(0.0, 0.0);
        Vector2 endLower = new Vector2(0.0, 0.0);
        Vector2 start = new Vector2(0.0, 0.0);
        Vector2 end = new Vector2(0.0, 0.0);
        bool reachedEnd = false;
        for (int i = 0; i < shape.Points.Count - 1; i++)
        {
            start = shape.Points[i];
            end = shape.Points[i + 1];
            // Zero-length segments are stepped over. If stepping runs past the last point, the
            // loop ends and keeps the outline built so far.
            while (start == end)
            {
                if (shape.Points.Count == 2)
                {
                    if (shape.Enabled)
                    {
                        // Circle points also grow with the square root: thickness 9 gives 24
                        // points, 15 degrees apart.
                        int circleSteps = (int)(Math.Sqrt(shape.Thickness) * 8.0);
                        float circleAngle = (float)(2.0 * Math.PI / circleSteps);
                        for (int j = 0; j < circleSteps; j++)
                        {
                            float x = (float)(shape.Points[i].X + shape.Thickness * 0.5 * Math.Cos(j * circleAngle));
                            float y = (float)(shape.Points[i].Y + shape.Thickness * 0.5 * Math.Sin(j * circleAngle));
                            upperSide.Add(new Vector2(x, y));
                        }

                        PathSet circle = new PathSet(new List<List<Vector2>> { upperSide });
                        PathSet regions = new PathSet(settings.Regions);
                        List<List<Vector2>> clipped = regions.Union(circle, settings.Mode, false, settings.Precision).ToPointLists();
                        SetPolygonPoints(shape, clipped);
                        entities.Add(shape);
                    }

                    return;
                }

                i++;
                if (i + 1 > shape.Points.Count - 1)
                {
                    reachedEnd = true;
                    break;
                }

                start = shape.Points[i];
                end = shape.Points[i + 1];
            }

            if (reachedEnd)
            {
                break;
            }

            // offset is this segment's half-thickness normal with its Y component negated; the
            // plus side feeds upperSide and the minus side feeds outline.
            offset = Vector2.Normalize((end - start).Perpendicular) * shape.Thickness * 0.5;
            offset.Y = -offset.Y;
            startUpper = start + offset;
            startLower = start - offset;
            // The start cap is drawn only for the first segment, sweeping the half-turn between
            // the side points and ending beside the lower one, which follows next.
            if (shape.Enabled && i == 0)
            {
                Vector2 direction = startLower - start;
                float baseAngle = (float)Math.Atan2(direction.Y, direction.X);
                for (int step = capSteps; step > 0; step--)
                {
                    float x = (float)(shape.Points[i].X + shape.Thickness * 0.5 * Math.Cos(baseAngle + step * capAngle));
                    float y = (float)(shape.Points[i].Y + shape.Thickness * 0.5 * Math.Sin(baseAngle + step * capAngle));
                    outline.Add(new Vector2(x, y));
                }
            }

            endUpper = end + offset;
            endLower = end - offset;
            outline.Add(startLower);
            outline.Add(endLower);
            upperSide.Add(startUpper);
            upperSide.Add(endUpper);
        }

        // The end cap is centred on the last point and sweeps from beside the lower side to beside
        // the upper side, ready for the reversed upper side.
        if (shape.Enabled)
        {
            Vector2 direction = endUpper - end;
            float baseAngle = (float)Math.Atan2(direction.Y, direction.X);
            for (int step = capSteps; step > 0; step--)
            {
                float x = (float)(shape.Points[shape.Points.Count - 1].X + shape.Thickness * 0.5 * Math.Cos(baseAngle + step * capAngle));
                float y = (float)(shape.Points[shape.Points.Count - 1].Y + shape.Thickness * 0.5 * Math.Sin(baseAngle + step * capAngle));
                outline.Add(new Vector2(x, y));
            }
        }

        // Appending the upper side in reverse closes the loop: lower side out, cap, upper side
        // back, cap.
        for (int k = upperSide.Count - 1; k > -1; k--)
        {
            outline.Add(upperSide[k]);
        }

        PathSet outlineSet = new PathSet(new List<List<Vector2>> { outline });
        PathSet regionSet = new PathSet(settings.Regions);
        List<List<Vector2>> result = regionSet.Union(outlineSet, settings.Mode, false, settings.Precision).ToPointLists();
        SetPolygonPoints(shape, result);
        entities.Add(shape);
    }

    /// <summary>
    /// Adds a shape to entities after testing it against the clip regions, and ClassifyPolygon's
    /// result picks the path. A result of 1 keeps the shape whole, and -1 drops a zero-thickness
    /// shape. Anything else, including -1 for a thick shape, is tested again against regions grown
    /// by half the thickness plus 0.001. There -1 drops and 1 keeps whole. A result of 0 builds a
    /// thick outline when thickness is over 5, and otherwise splits the shape through PathSet.Union
    /// with its clip flag set. With no regions, nothing is tested.
    /// </summary>
    private static void ClipShape(PathShape shape, ViewSettings settings, List<ElementBase> entities)
    {
        if (settings.Regions.Count > 0)
        {
            int position = PolygonGeometry.ClassifyPolygon(shape.Points, settings.Regions, settings.Mode);
            if (position == -1)
            {
                if (shape.Thickness == 0.0)
                {
                    return;
                }
            }

            if (position == 1)
            {
                AddShapeOrSegments(shape, entities);
                return;
            }

            // Example: thickness 2 gives a margin of 1.001, and thickness 0 gives 0.001. The grown
            // regions are cached in settings and rebuilt only when the margin differs from the
            // last one, so shapes of equal thickness in a row reuse them.
            float margin = (float)((shape.Thickness == 0.0) ? 0.001 : (shape.Thickness / 2.0 + 0.001));
            if (settings.CachedRegions.Count == 0 || margin != settings.Tolerance)
            {
                settings.Tolerance = margin;
                PathSet regions = new PathSet(settings.Regions);
                settings.CachedRegions = regions.Offset(margin, settings.Precision, OffsetJoin.Miter, CornerStyle.ClosedPolygon).ToPointLists();
            }

            int grownPosition = PolygonGeometry.ClassifyPolygon(shape.Points, settings.CachedRegions, settings.Mode);
            if (grownPosition == -1)
            {
                return;
            }

            if (grownPosition == 1)
            {
                AddShapeOrSegments(shape, entities);
            }
            else if (shape.Thickness > 5.0 && grownPosition == 0)
            {
                BuildThickOutline(shape, settings, entities);
            }
            else
            {
                if (grownPosition != 0)
                {
                    return;
                }

                // Each returned part becomes its own PathShape, taking depth, Colour, Thickness
                // and index from the original; an empty result falls back to the thick outline.
                PathSet shapeSet = new PathSet(shape.Points);
                PathSet regionSet = new PathSet(settings.Regions);
                List<List<Vector2>> parts = regionSet.Union(shapeSet, settings.Mode, true, settings.Precision).ToPointLists();
                if (parts.Count == 0)
                {
                    BuildThickOutline(shape, settings, entities);
                    return;
                }

                for (int i = 0; i < parts.Count; i++)
                {
                    PathShape part = new PathShape(shape.depth, shape.Colour, shape.Thickness, shape.index)
                    {
                        Points = parts[i]
                    };
                    AddShapeOrSegments(part, entities);
                }
            }
        }
        else
        {
            AddShapeOrSegments(shape, entities);
        }
    }

    /// <summary>
    /// Splits text at each NEWSEGMENT and builds a tree of file elements under one clipbox root,
    /// nesting each segment by the level number it starts with.
    /// </summary>
    private static XElement BuildClipTree(string text)
    {
        XElement root = new XElement("clipbox");
        AddClipNodes(text.Split(new string[1] { "NEWSEGMENT" }, StringSplitOptions.RemoveEmptyEntries), 0, root);
        return root;
    }

    /// <summary>
    /// Adds segments[position] as a file element, with path, ox, oy and rot from its tokens and
    /// iname from the text after its first colon. It then recurses on the next segment under a
    /// parent chosen by the next level. A deeper level nests under this element, an equal one stays
    /// with the same parent, and a shallower one climbs one parent per level of difference.
    /// Example: levels 0, 1, 2, 0 put the second under the first, the third under the second and
    /// the fourth under the root. The next level is read only while position is below Length - 2;
    /// otherwise it counts as 0.
    /// </summary>
    private static void AddClipNodes(string[] segments, int position, XElement parent)
    {
        if (position > segments.Length - 1)
        {
            return;
        }

        string[] values = segments[position].Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string[] nextValues = null;
        if (position < segments.Length - 2)
        {
            nextValues = segments[position + 1].Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        XElement fileElement = new XElement("file");
        fileElement.SetAttributeValue("path", values[1]);
        fileElement.SetAttributeValue("ox", double.Parse(values[2], Cultures.Numbers));
        fileElement.SetAttributeValue("oy", double.Parse(values[3], Cultures.Numbers));
        fileElement.SetAttributeValue("rot", double.Parse(values[4], Cultures.Numbers));
        int nameStart = segments[position].IndexOf(":") + 1;
        fileElement.SetAttributeValue("iname", segments[position].Substring(nameStart));
        int level = int.Parse(values[0]);
        int nextLevel = 0;
        if (nextValues != null)
        {
            nextLevel = int.Parse(nextValues[0]);
        }

        parent.Add(fileElement);
        if (nextLevel > level)
        {
            AddClipNodes(segments, position + 1, fileElement);
            return;
        }

        if (nextLevel == level)
        {
            AddClipNodes(segments, position + 1, parent);
            return;
        }

        XElement ancestor = parent;
        for (int i = nextLevel; i < level; i++)
        {
            ancestor = ancestor.Parent;
        }

        AddClipNodes(segments, position + 1, ancestor);
    }

    /// <summary>
    /// Builds an image-filled shape from a HATCH record whose image path follows the first colon; a
    /// missing file drops the record. With clip regions, the shape is combined with them and each
    /// resulting point gets a handle in the frame of the shape's corners. Otherwise the handles are
    /// read from the record. Image bytes are shared through images keyed by a content hash, so
    /// identical images in one file use one array.
    /// </summary>
    private static void ParseHatch(string[] parts, string line, Dictionary<string, byte[]> images, List<ElementBase> entities, ViewSettings settings)
    {
        List<List<Vector2>> regions = settings.Regions;
        int pathStart = line.IndexOf(":") + 1;
        string imagePath = line.Substring(pathStart);
        if (!File.Exists(imagePath))
        {
            return;
        }

        PathShape shape = PathShape.Parse(parts, false);
        int handleCount = int.Parse(parts[5]);
        int skipCount = int.Parse(parts[6]);
        // Handle pairs start after 7 header tokens, the handleCount pairs, skipCount more tokens
        // and one further token. Example: 4 handles and 0 skipped start at token 16.
        int handleStart = 7 + handleCount * 2 + skipCount + 1;
        if (regions.Count > 0)
        {
            // Points 3, 2 and 0 give an origin and two axes. rowU and rowV are the rows of the
            // inverse of the axis matrix, so a point maps to (u, v) with corner at (1,0) and
            // opposite at (0,1). Example: origin (0,0), corner (4,0) and opposite (0,2) map (2,1)
            // to (0.5, 0.5).
            Vector2 origin = shape.Points[3];
            Vector2 corner = shape.Points[2];
            Vector2 opposite = shape.Points[0];
            Vector2 axisU = corner - origin;
            Vector2 axisV = opposite - origin;
            Vector2 normalV = new Vector2(axisV.Y, -axisV.X);
            Vector2 normalU = new Vector2(-axisU.Y, axisU.X);
            double inverseDeterminant = 1.0 / (axisU.X * axisV.Y - axisV.X * axisU.Y);
            Vector2 rowU = normalV * inverseDeterminant;
            Vector2 rowV = normalU * inverseDeterminant;
            PathSet shapeSet = new PathSet(new List<List<Vector2>> { shape.Points });
            PathSet regionSet = new PathSet(regions);
            // This union uses mode 0 rather than settings.Mode; a result with no points drops the
            // record.
            List<List<Vector2>> clipped = regionSet.Union(shapeSet, 0, false, settings.Precision).ToPointLists();
            SetPolygonPoints(shape, clipped);
            if (shape.Points.Count == 0)
            {
                return;
            }

            for (int i = 0; i < shape.Points.Count; i++)
            {
                double u = rowU.X * (shape.Points[i] - origin).X + rowU.Y * (shape.Points[i] - origin).Y;
                double v = rowV.X * (shape.Points[i] - origin).X + rowV.Y * (shape.Points[i] - origin).Y;
                Vector2 item = new Vector2(u, v);
                shape.Handles.Add(item);
            }
        }
        else
        {
            // Without regions, the record's own handle pairs are used, starting at handleStart.
            for (int i = 0; i < handleCount * 2; i += 2)
            {
                shape.Handles.Add(new Vector2(double.Parse(parts[handleStart + i], Cultures.Numbers), double.Parse(parts[handleStart + i + 1], Cultures.Numbers)));
            }
        }

        byte[] data = File.ReadAllBytes(imagePath);
        string key = TokenHashing.ComputeHash(data);
        if (images.TryGetValue(key, out byte[] existing))
        {
            data = existing;
        }
        else
        {
            images.Add(key, data);
        }

        shape.Payload = data;
        entities.Add(shape);
    }

    /// <summary>
    /// Reads each pair of characters at even offsets as one base-16 byte, so the input should hold
    /// an even number of hex digits. Example: '0aFF' gives 0x0A, 0xFF.
    /// </summary>
    public static byte[] HexToBytes(string hex)
    {
        return Enumerable.Range(0, hex.Length)
            .Where(i => i % 2 == 0)
            .Select(i => Convert.ToByte(hex.Substring(i, 2), 16))
            .ToArray();
    }

    /// <summary>
    /// Inclusive on all four sides, so a point on the box edge counts as inside.
    /// </summary>
    private static bool IsInside(Vector2 min, Vector2 max, Vector2 point)
    {
        if (point.X <= max.X && point.Y <= max.Y && point.X >= min.X)
        {
            return point.Y >= min.Y;
        }

        return false;
    }

    /// <summary>
    /// One-space indent, no XML declaration, UTF-8 without a byte order mark, and every newline
    /// written as LF.
    /// </summary>
    public static XmlWriterSettings CreateXmlSettings()
    {
        return new XmlWriterSettings
        {
            Indent = true,
            IndentChars = " ",
            OmitXmlDeclaration = true,
            Encoding = new UTF8Encoding(false),
            NewLineChars = "\n",
            NewLineHandling = NewLineHandling.Replace
        };
    }

    /// <summary>
    /// A .dvgz extension, in any case, gives a zip holding one entry named after the file with
    /// .dvg; anything else is written as plain XML. The return inside the using blocks still
    /// disposes the writer, entry stream, archive and file in turn.
    /// </summary>
    public static void SaveDrawing(List<ElementBase> entities, List<PageMarker> markers, filetypes fileType, string path)
    {
        XmlWriterSettings settings = CreateXmlSettings();
        if (Path.GetExtension(path).ToLower() == ".dvgz")
        {
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                using (ZipArchive zipArchive = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    using (Stream entryStream = zipArchive.CreateEntry(Path.GetFileNameWithoutExtension(path) + ".dvg", CompressionLevel.Optimal).Open())
                    {
                        using (XmlWriter writer = XmlWriter.Create(entryStream, settings))
                        {
                            WriteDrawingXml(writer, entities, markers, fileType);
                            return;
                        }
                    }
                }
            }
        }

        using (XmlWriter writer = XmlWriter.Create(path, settings))
        {
            WriteDrawingXml(writer, entities, markers, fileType);
        }
    }

    /// <summary>
    /// Measures the entities and writes a fixed leading comment line. Then it writes the root with
    /// ll, ur and filetype attributes, one element per marker, and one per entity with 5 passed as
    /// precision. A null marker list writes no markers. Each null slot writes a hidden, unnamed
    /// marker, so later markers keep the positions that entity indices refer to.
    /// </summary>
    public static void WriteDrawingXml(XmlWriter writer, List<ElementBase> entities, List<PageMarker> markers, filetypes fileType)
    {
        BoundingBox2 bounds = BuildEntityBounds(entities, false, true, null);
        writer.WriteRaw("<!-- Product version of this file is:  -->\n");
        writer.WriteStartElement("dvg", "http://www.calbedex.com/dvgv1");
        writer.WriteAttributeString("xmlns", "http://www.calbedex.com/dvgv1");
        writer.WriteAttributeString("ll", bounds.Min.X.ToString(Cultures.Numbers) + "," + bounds.Min.Y.ToString(Cultures.Numbers));
        writer.WriteAttributeString("ur", bounds.Max.X.ToString(Cultures.Numbers) + "," + bounds.Max.Y.ToString(Cultures.Numbers));
        writer.WriteAttributeString("filetype", fileType.ToString());
        foreach (PageMarker marker in markers ?? new List<PageMarker>())
        {
            (marker ?? new PageMarker { Name = string.Empty, IsHidden = true }).ToXElement().WriteTo(writer);
        }

        foreach (ElementBase entity in entities)
        {
            entity.ToXElement(true, 5).WriteTo(writer);
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
    }

    /// <summary>
    /// Same content as WriteDrawingXml, returned as an XElement without filetype or the leading
    /// comment. Bounds are formatted to precision decimals; precision 6 gives the format
    /// '0.000000'. With entities null, only the bare root is returned and markers are left out too.
    /// </summary>
    public static XElement BuildDrawingXml(List<ElementBase> entities, List<PageMarker> markers, int precision)
    {
        XElement xElement = new XElement(XName.Get("dvg", "http://www.calbedex.com/dvgv1"));
        xElement.Add(new XAttribute("xmlns", "http://www.calbedex.com/dvgv1"));
        if (entities != null)
        {
            string format = "0." + new string('0', precision);
            BoundingBox2 bounds = BuildEntityBounds(entities, false, true, null);
            xElement.Add(new XAttribute("ll", bounds.Min.X.ToString(format, Cultures.Numbers) + "," + bounds.Min.Y.ToString(format, Cultures.Numbers)));
            xElement.Add(new XAttribute("ur", bounds.Max.X.ToString(format, Cultures.Numbers) + "," + bounds.Max.Y.ToString(format, Cultures.Numbers)));
            foreach (PageMarker marker in markers ?? new List<PageMarker>())
            {
                xElement.Add((marker ?? new PageMarker { Name = string.Empty, IsHidden = true }).ToXElement());
            }

            foreach (ElementBase entity in entities)
            {
                xElement.Add(entity.ToXElement(true, precision));
            }
        }

        return xElement;
    }

    /// <summary>
    /// Exports at scale 1.0.
    /// </summary>
    public static void ExportDrawing(string sourcePath, string targetPath, bool keepScale, bool exportFlag, bool saveImages)
    {
        ExportDrawingWithScale(sourcePath, targetPath, keepScale, exportFlag, 1.0, saveImages);
    }

    /// <summary>
    /// Only the first loaded page is exported: its entities are scaled, turned into XML with
    /// precision 6, and written as text. The Replace chain swaps '!--', '--/' and '--' for
    /// placeholders and back, so those sequences come out unchanged. A '$$', '$!-' or '-/$' already
    /// in the text comes out as '--', '!--' or '--/'.
    /// </summary>
    public static void ExportDrawingWithScale(string sourcePath, string targetPath, bool keepScale, bool exportFlag, double scale, bool saveImages)
    {
        DrawingPage page = LoadDrawingPagesWithFilter(sourcePath, false, keepScale, exportFlag, saveImages, null, false, null)[0];
        foreach (ElementBase item in page.Entities)
        {
            item.SetScale(scale);
        }

        string contents = BuildDrawingXml(page.Entities, page.Markers, 6).ToString().Replace("!--", "$!-")
            .Replace("--/", "-/$")
            .Replace("--", "$$")
            .Replace("-/$", "--/")
            .Replace("$!-", "!--")
            .Replace("$$", "--");
        File.WriteAllText(targetPath, contents);
    }

    /// <summary>
    /// Repeats the steps of the six-argument overload.
    /// </summary>
    public static void ExportDrawingWithScale(string sourcePath, string targetPath, bool keepScale, bool exportFlag, double scale, bool saveImages, bool unused)
    {
        DrawingPage page = LoadDrawingPagesWithFilter(sourcePath, false, keepScale, exportFlag, saveImages, null, false, null)[0];
        foreach (ElementBase item in page.Entities)
        {
            item.SetScale(scale);
        }

        string contents = BuildDrawingXml(page.Entities, page.Markers, 6).ToString().Replace("!--", "$!-")
            .Replace("--/", "-/$")
            .Replace("--", "$$")
            .Replace("-/$", "--/")
            .Replace("$!-", "!--")
            .Replace("$$", "--");
        File.WriteAllText(targetPath, contents);
    }

    /// <summary>
    /// Replaces each run of at least five letters, digits, '_', '.' or '=' that is followed by any
    /// closing tags, optional line breaks and a '&gt;'. The whole match, run included, becomes
    /// replacement. Example: with '&gt;' as replacement, 'Layer01&gt;' becomes '&gt;', while
    /// 'ab&gt;' is left alone.
    /// </summary>
    public static string ReplaceByPattern(string input, string replacement)
    {
        string pattern = "([_\\.\\da-zA-Z\\=]{5,})(?:<\\/.*?>)*([\\r\\n]*?)>";
        return Regex.Replace(input, pattern, replacement);
    }

    /// <summary>
    /// Reads a compact string of year, month, day, hour, minute and second digits with an optional
    /// sign and hh'mm offset, and returns it as DateTime text in the current culture. Empty,
    /// whitespace or 'Na' gives an empty string. A '+' offset is added to hour and minute and a '-'
    /// offset subtracted; the DateTime constructor throws if either then leaves its range.
    /// </summary>
    private static string ParsePdfDate(string text)
    {
        if (string.IsNullOrWhiteSpace(text) || text == "Na")
        {
            return string.Empty;
        }

        string sign;
        string pattern = "(\\d{4})(\\d{2})(\\d{2})(\\d{2})(\\d{2})(\\d{2})([\\-\\+])*(\\d{2})*'(\\d{2})";
        Match match = Regex.Match(text, pattern);
        int year = int.Parse(match.Groups[1].Value);
        int.TryParse(match.Groups[2].Value, out int month);
        int.TryParse(match.Groups[3].Value, out int day);
        int.TryParse(match.Groups[4].Value, out int hour);
        int.TryParse(match.Groups[5].Value, out int minute);
        int.TryParse(match.Groups[6].Value, out int second);
        Group group = match.Groups[7];
        if (group != null)
        {
            sign = group.Value;
        }
        else
        {
            sign = null;
        }
        int.TryParse(match.Groups[8].Value, out int offsetHours);
        int.TryParse(match.Groups[9].Value, out int offsetMinutes);
        if (sign == "+")
        {
            hour += offsetHours;
            minute += offsetMinutes;
        }
        else if (sign == "-")
        {
            hour -= offsetHours;
            minute -= offsetMinutes;
        }

        return new DateTime(year, month, day, hour, minute, second).ToString();
    }

    /// <summary>
    /// A named marker stored in DrawingPage.Markers at Index. Entities refer to it through their
    /// index, and a hidden one keeps its labels out of EnumeratePageItems.
    /// </summary>
    public sealed class PageMarker
    {
        public int Index;

        public bool IsHidden;

        public string Name;

        /// <summary>
        /// Writes the marker in FONTLAY form with commas in the name turned into '&gt;'; Index is
        /// not included.
        /// </summary>
        public override string ToString()
        {
            int hidden = IsHidden ? 1 : 0;
            return "FONTLAY: HIDDEN " + hidden.ToString() + "," + Name.Replace(",", ">");
        }

        /// <summary>
        /// The name passes through ReplaceByPattern with '&gt;' first; hidden is written as 'True'
        /// or 'False'.
        /// </summary>
        public XElement ToXElement()
        {
            return new XElement("FONTLAY", new object[2]
            {
                new XAttribute("name", ReplaceByPattern(Name, ">")),
                new XAttribute("hidden", IsHidden.ToString())
            });
        }

        /// <summary>
        /// Index is token 1, and the name is everything after the first colon. The marker is hidden
        /// when tokens 2 and 3 sum to more than zero; for example, tokens 0 and 1 give hidden.
        /// </summary>
        public static PageMarker Parse(string[] parts, string line)
        {
            PageMarker marker = new PageMarker
            {
                Index = int.Parse(parts[1], Cultures.Numbers),
                IsHidden = int.Parse(parts[2], Cultures.Numbers) + int.Parse(parts[3], Cultures.Numbers) > 0,
                Name = line.Substring(line.IndexOf(":") + 1)
            };
            return marker;
        }
    }

    public sealed class ViewSettings
    {
        /// <summary>
        /// Margin the CachedRegions were grown by; ClipShape compares it with each shape's margin
        /// to decide whether to rebuild them.
        /// </summary>
        public float Tolerance;

        /// <summary>
        /// Clip regions from LAYERTABLE, one point list per MOVETO; when empty, ClipShape adds
        /// shapes without testing.
        /// </summary>
        public List<List<Vector2>> Regions = new List<List<Vector2>>();

        public List<List<Vector2>> CachedRegions = new List<List<Vector2>>();

        /// <summary>
        /// Passed as the mode to ClassifyPolygon and PathSet.Union; ParseHatch passes 0 instead.
        /// </summary>
        public int Mode = 1;

        /// <summary>
        /// Passed to the PathSet calls; PLOT records set it to 5 plus the truncated log10 of the
        /// size, capped at 8.
        /// </summary>
        public int Precision = 8;
    }

    public sealed class DrawingPage
    {
        public List<ElementBase> Entities;

        public bool IsFlagged;

        /// <summary>
        /// Set by ARTBOX and added to every entity after scaling; null leaves positions alone.
        /// </summary>
        public Vector2? Offset;

        /// <summary>
        /// Indexed by each entity's index; may hold null slots, and is null after loading when no
        /// marker was read.
        /// </summary>
        public List<PageMarker> Markers;

        public ViewSettings ViewSettings;

        /// <summary>
        /// Filled at the end of loading by BuildEntityBounds.
        /// </summary>
        public BoundingBox2 Bounds;

        public DrawingPage()
        {
            Entities = new List<ElementBase>();
            Markers = new List<PageMarker>();
            ViewSettings = new ViewSettings();
        }

        /// <summary>
        /// Keeps the given lists as they are, nulls included.
        /// </summary>
        public DrawingPage(List<ElementBase> entities, List<PageMarker> markers)
        {
            Entities = entities;
            Markers = markers;
            ViewSettings = new ViewSettings();
        }

        public IEnumerable<PathLabel> EnumerateEntities()
        {
            return EnumeratePageItems(Entities, Markers);
        }

        /// <summary>
        /// True as soon as one entity's index points at a non-null marker that is not hidden;
        /// out-of-range indices and null lists give no match. Unlike EnumeratePageItems, it looks
        /// at every entity type and ignores label text.
        /// </summary>
        public bool HasMarkedEntities()
        {
            if (Entities == null || Markers == null)
            {
                return false;
            }

            foreach (ElementBase item in Entities)
            {
                if (item.index < 0 || item.index >= Markers.Count)
                {
                    continue;
                }

                PageMarker marker = Markers[item.index];
                if (marker != null && !marker.IsHidden)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
