/*
 * Reads drawings into per-sheet lists of shapes and writes shapes back out as XML. ReadDrawing
 * picks a path from the file extension. Package and XML formats go through their own loaders. The
 * other formats go through an external exporter, whose text output is parsed line by line, with
 * each line's first token deciding whether it becomes shapes, records, a style or a sheet break.
 * The bounds, endpoints, fonts and image bytes gathered in that loop feed a post-pass that scales,
 * offsets, clips, filters and measures each sheet. Stroke paths are split into runs and clipped
 * against the current style's paths before they become segments or triangulated meshes. The
 * writers measure the shapes first, then emit a root element with extents, block records and every
 * shape.
 */
using System;
using ConversionException = XmlDataSerializer.ConversionException;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Holds only static helpers plus nested record, style, sheet and format types; it keeps no
/// instance state.
/// </summary>
public class DrawingIo
{
    /// <summary>
    /// Lazily yields glyphs that have non-empty text, a non-negative column and a non-null, visible
    /// record at that column; other shape types are passed over. Columns are used as direct list
    /// indices, so callers keep them below records.Count, which ReadDrawing ensures by resetting
    /// out-of-range columns to -1.
    /// </summary>
    public static IEnumerable<Glyph> EnumerateEntities(List<ShapeBase> entities, List<BlockRecord> records)
    {
        foreach (ShapeBase entity in entities)
        {
            Glyph glyph = entity as Glyph;
            if (glyph == null || glyph.Text == null || glyph.Text == string.Empty || glyph.Column < 0 || records[glyph.Column] == null || records[glyph.Column].IsHidden)
            {
                continue;
            }
            yield return glyph;
        }
    }

    /// <summary>
    /// Picks a resolution so that the larger side of the box fits into 16777215 steps, starting
    /// from 2.54e-05. Example: the default covers 2.54e-05 × 16777215 ≈ 426.1, so a 1000-wide box
    /// raises resolution to 1000 / 16777215 ≈ 5.96e-05. Tolerance is the diagonal of one resolution
    /// cell, √2 × resolution.
    /// </summary>
    public static void ComputeScale(BoundingBox bounds, out double resolution, out double tolerance)
    {
        resolution = 2.54e-05;
        double range = resolution * 16777215.0;
        if (range < Math.Max(bounds.Size().X, bounds.Size().Y))
        {
            resolution = Math.Max(bounds.Size().X, bounds.Size().Y) / 16777215.0;
        }
        tolerance = Math.Sqrt(2.0) * resolution;
    }

    /// <summary>
    /// Walks the shapes in list order and builds their combined bounding box. It either only
    /// measures them (measureOnly) or also initialises each shape's context. With a font store,
    /// embedded files that load as FreeType sources are registered under their file name, and a
    /// later glyph whose Label matches gets geometry built from that font, so font entries must
    /// come before the glyphs that use them. Any failure on that font path is swallowed, and the
    /// shape falls through to InitializeContext.
    /// </summary>
    public static BoundingBox FlattenEntities(List<ShapeBase> entities, bool skipGlyphs, bool measureOnly, ObjectStoreBase fontStore)
    {
        // Font readers keyed by embedded file name; they live only for this call.
        Dictionary<string, IStreamReader> fonts = new Dictionary<string, IStreamReader>();
        BoundingBox bounds = new BoundingBox();
        foreach (ShapeBase entity in entities)
        {
            // Exact type test, so subclasses of Glyph are not skipped.
            if (skipGlyphs && entity.GetType() == typeof(Glyph))
            {
                continue;
            }
            if (measureOnly)
            {
                // Measuring only expands bounds; no context is initialised.
                entity.ApplyContext(bounds);
                continue;
            }
            if (fontStore != null)
            {
                try
                {
                    EmbeddedFile file = entity as EmbeddedFile;
                    if (file != null)
                    {
                        FreeTypeGlyphSource source = fontStore.LoadFromBytes(file.Data, DecodeOptions.None) as FreeTypeGlyphSource;
                        if (source != null)
                        {
                            fonts[file.FileName] = (IStreamReader)source;
                        }
                    }
                    else
                    {
                        Glyph glyph = entity as Glyph;
                        IStreamReader font;
                        if (glyph != null && fonts.TryGetValue(glyph.Label, out font))
                        {
                            // Bounds from the font outline replace generic initialisation for this
                            // glyph, hence the continue below.
                            BoundingBox glyphBounds = glyph.BuildGeometry(font, true, false, true);
                            glyph.SetContext(glyphBounds);
                            bounds.Expand(glyphBounds);
                            continue;
                        }
                    }
                }
                catch
                {
                }
            }
            entity.InitializeContext(bounds);
        }
        return bounds;
    }

    /// <summary>
    /// Measures the shapes without initialising them, then passes each shape the negated minimum
    /// corner of that box through WriteElement and clears its context. Example: a box with Min (10,
    /// -5) hands every shape (-10, 5).
    /// </summary>
    public static void NormalizeEntities(List<ShapeBase> entities, bool skipGlyphs)
    {
        BoundingBox bounds = FlattenEntities(entities, skipGlyphs, true, null);
        foreach (ShapeBase entity in entities)
        {
            entity.WriteElement(new Vector2(-bounds.Min.X, -bounds.Min.Y));
            entity.ClearContext();
        }
    }

    /// <summary>
    /// Shortest overload: no export option, no view settings and no filter.
    /// </summary>
    public static List<DrawingSheet> ReadDrawing(string path, bool collectEndpoints, bool skipScaling, bool includeBlocks, Dictionary<string, string[]> settings)
    {
        return ReadDrawing(path, collectEndpoints, skipScaling, false, includeBlocks, settings, false, null);
    }

    /// <summary>
    /// Discards the detected format and sheet count, uses tool flags (true, true, false) and passes
    /// no object store.
    /// </summary>
    public static List<DrawingSheet> ReadDrawing(string path, bool collectEndpoints, bool skipScaling, bool exportOption, bool includeBlocks, Dictionary<string, string[]> settings, bool useViewSettings, Func<string, List<ShapeBase>, bool> filter)
    {
        FileFormat format;
        int sheetCount;
        return ReadDrawing(path, collectEndpoints, skipScaling, exportOption, out format, out sheetCount, includeBlocks, settings, null, true, true, false, useViewSettings, filter);
    }

    /// <summary>
    /// Always returns at least one sheet: the first is created up front, and each break record
    /// starts another. Package and XML formats return straight after their loaders, so they skip
    /// the text loop and the post-pass. For the other formats a reader over exporter output is
    /// obtained, and each line is dispatched on its first token. After the loop every sheet is
    /// scaled, offset, optionally clipped, filtered and measured. NotSupportedException and
    /// ConversionException escape; any other error on a line just drops that line.
    /// </summary>
    public static List<DrawingSheet> ReadDrawing(string path, bool collectEndpoints, bool skipScaling, bool exportOption, out FileFormat format, out int sheetCount, bool includeBlocks, Dictionary<string, string[]> settings, ObjectStoreBase objectStore, bool toolFlag1, bool toolFlag2, bool toolFlag3, bool useViewSettings, Func<string, List<ShapeBase>, bool> filter)
    {
        List<DrawingSheet> sheets = new List<DrawingSheet>();
        DrawingSheet sheet = new DrawingSheet();
        sheets.Add(sheet);
        sheetCount = 1;
        format = DetectFormat(path);
        // Multiplier applied to each glyph around its own position; the per-format values are set
        // below.
        double textScale = 1.0;
        // One root shared by all tree-element lines across the whole file; elementStack holds the
        // current chain of ancestors, indexed by level.
        DrawingGroup group = new DrawingGroup();
        List<DrawingElement> elementStack = new List<DrawingElement>();
        // Filled only for PDF, where its directory is later used to find extracted font files.
        string tempFile = string.Empty;
        StreamReader reader;
        if (format == FileFormat.Pdf)
        {
            textScale = 0.87;
            reader = ToolRunner.ExecuteWithFlags(path, out tempFile, toolFlag1, toolFlag2, toolFlag3, 600, 2e+10);
        }
        else if (format == FileFormat.Dgn)
        {
            textScale = 1.225;
            reader = ConverterProcess.ExportFileWithIndex(path, exportOption, 1140, 1.5e+10);
        }
        else if (format == FileFormat.Dwfx)
        {
            // The package loader needs an object store, so a default decoder is created when none
            // is given; the same store then resolves embedded fonts in FlattenEntities.
            if (objectStore == null)
            {
                objectStore = new PacketDecoder();
            }
            PackageReader.LoadPackage(path, ref sheet, settings, objectStore, filter);
            sheet.Entities = FilterVisible(sheet.Entities);
            sheet.Extents = FlattenEntities(sheet.Entities, false, false, objectStore);
            return sheets;
        }
        else if (format == FileFormat.Dvg || format == FileFormat.DvgZip)
        {
            // Load overwrites format through its out parameter, so the caller's out value comes
            // from the loader.
            PathXmlLoader.Load(path, ref sheet, out format, settings);
            sheet.Entities = FilterVisible(sheet.Entities);
            sheet.Extents = FlattenEntities(sheet.Entities, false, false, objectStore);
            return sheets;
        }
        else if (format == FileFormat.Dwg || format == FileFormat.Dxf)
        {
            textScale = 1.225;
            reader = ConverterProcess.ExportViewWithSettings(path, exportOption, false, useViewSettings, false, 1140, 1.5e+10);
        }
        else
        {
            // Unknown extensions are rejected before any reader exists.
            throw new NotSupportedException(StringTable.Get(1874175881));
        }
        if (reader == null)
        {
            throw new NotSupportedException(StringTable.Get(1874175916));
        }
        // Defaults used when no scale or bounds lines arrive: scale 1 and a ±1e13 window.
        double unitScale = 1.0;
        double drawingScale = 1.0;
        double limit = 1e+13;
        Vector2 lowerBound = new Vector2(-limit, -limit);
        Vector2 upperBound = new Vector2(limit, limit);
        Dictionary<int, string> fontNames = new Dictionary<int, string>();
        // Image bytes keyed by MD5 hash, so identical images share one array.
        Dictionary<string, byte[]> imageCache = new Dictionary<string, byte[]>();
        // Used as a set of distinct endpoint coordinates matched by exact equality; the stored
        // value is always 1.
        Dictionary<Vector2, int> endpoints = new Dictionary<Vector2, int>();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            try
            {
                // Spaces and commas both separate tokens and runs of them collapse, so "1, 2"
                // gives two tokens.
                string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 1)
                {
                    continue;
                }
                string command = parts[0];
                if (command == StringTable.Get(1874175808))
                {
                    // The message is everything after the first occurrence of a separator string;
                    // when it is absent, IndexOf gives -1, and adding 1 makes the whole line the
                    // message.
                    int messageIndex = line.IndexOf(StringTable.Get(1874077284)) + 1;
                    string message = line.Substring(messageIndex);
                    // The reader is closed here because the catch below rethrows this exception
                    // type, and the Close after the loop would then be skipped.
                    reader.Close();
                    throw new NotSupportedException(message);
                }
                else if (command == StringTable.Get(1874175760))
                {
                    int messageIndex = line.IndexOf(StringTable.Get(1874077284)) + 1;
                    string message = line.Substring(messageIndex);
                    reader.Close();
                    throw new ConversionException(message);
                }
                else if (command == StringTable.Get(1874170473))
                {
                    // Records are stored at their own index. The list is padded with nulls so
                    // sparse indices work: index 3 into an empty list adds four nulls, then fills
                    // slot 3. A duplicate index overwrites the earlier record.
                    BlockRecord record = BlockRecord.Parse(parts, line);
                    while (sheet.Records.Count <= record.Index)
                    {
                        sheet.Records.Add(null);
                    }
                    sheet.Records[record.Index] = record;
                }
                else if (command == StringTable.Get(1874175708))
                {
                    // Stored and applied to every shape in the post-pass, after scaling.
                    sheet.Offset = new Vector2(double.Parse(parts[1], Cultures.Invariant), double.Parse(parts[2], Cultures.Invariant));
                }
                else if (command == StringTable.Get(1874175955))
                {
                    sheet.Entities.Add(TriplePointEntry.FromStrings(parts));
                }
                else if (command == StringTable.Get(1874175856))
                {
                    // Segments grows with the scale's order of magnitude, capped at 8: scale 1000
                    // gives 5+3=8, 10 gives 6 and 0.01 gives 3. Zero is skipped because its
                    // logarithm is negative infinity.
                    unitScale = double.Parse(parts[1], Cultures.Invariant);
                    if (unitScale != 0.0)
                    {
                        sheet.Style.Segments = Math.Min(8, 5 + (int)Math.Log10(unitScale));
                    }
                }
                else if (command == StringTable.Get(1874175695))
                {
                    // Whichever scale line comes last sets Segments.
                    drawingScale = double.Parse(parts[1], Cultures.Invariant);
                    if (drawingScale != 0.0)
                    {
                        sheet.Style.Segments = Math.Min(8, 5 + (int)Math.Log10(drawingScale));
                    }
                }
                else if (command == StringTable.Get(1874175638))
                {
                    // The window is widened by 5% of its span on each side. The upper edge uses
                    // the already widened lower edge: (0,0)-(100,100) becomes (-5,-5) and then 100
                    // + 105×0.05 = 105.25.
                    lowerBound = new Vector2(double.Parse(parts[1], Cultures.Invariant), double.Parse(parts[2], Cultures.Invariant));
                    upperBound = new Vector2(double.Parse(parts[3], Cultures.Invariant), double.Parse(parts[4], Cultures.Invariant));
                    lowerBound += (lowerBound - upperBound) * 0.05;
                    upperBound += (upperBound - lowerBound) * 0.05;
                }
                else if (command == StringTable.Get(1874173259))
                {
                    AddLine(parts, sheet.Entities, lowerBound, upperBound, collectEndpoints, endpoints);
                }
                else if (command == StringTable.Get(1874175804) || command == StringTable.Get(1874176409))
                {
                    // When blocks are excluded, the block's body is not consumed here; its lines
                    // are then handled by this loop like any others.
                    if (includeBlocks)
                    {
                        // ReadInsertBlock reads from the same reader, so the lines it consumes are
                        // never seen by this loop.
                        ElementGroup block = ReadInsertBlock(reader, lowerBound, upperBound, collectEndpoints, endpoints);
                        if (block != null)
                        {
                            sheet.Entities.Add(block);
                        }
                    }
                }
                else if (command == StringTable.Get(1874177388))
                {
                    ParseSegments(parts, line, sheet.Entities);
                }
                else if (command == StringTable.Get(1874177445))
                {
                    AddArc(parts, sheet.Entities, lowerBound, upperBound, collectEndpoints, endpoints);
                }
                else if (command == StringTable.Get(1874177648))
                {
                    int nameIndex = line.IndexOf(StringTable.Get(1874077284)) + 1;
                    // The numeric id in token 1 keys the normalised name for later text lines; the
                    // first definition of an id wins and later ones are ignored.
                    string fontName = Glyph.Normalize(line.Substring(nameIndex), StringTable.Get(1874176345));
                    if (!fontNames.ContainsKey(int.Parse(parts[1])))
                    {
                        fontNames.Add(int.Parse(parts[1]), fontName);
                        // Non-PDF formats, and PDFs without an extracted file, still get an
                        // EmbeddedFile entry carrying the name, with an empty payload.
                        byte[] fontData = new byte[0];
                        if (format == FileFormat.Pdf)
                        {
                            // The font path is built from the temp file's directory, the font id
                            // and fixed table strings. The file is deleted after reading, and
                            // deletion failures are ignored.
                            string fontPath = Path.GetDirectoryName(tempFile) + StringTable.Get(1874120385) + parts[1] + StringTable.Get(1874172958);
                            if (File.Exists(fontPath))
                            {
                                fontData = File.ReadAllBytes(fontPath);
                                try
                                {
                                    File.Delete(fontPath);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        sheet.Entities.Add(new EmbeddedFile(fontName, fontData));
                    }
                }
                else if (command == StringTable.Get(1874177689))
                {
                    string fontName = null;
                    // The font id is token 8; an unknown id leaves fontName null.
                    fontNames.TryGetValue(int.Parse(parts[8]), out fontName);
                    Glyph glyph = Glyph.FromFields(parts, line, fontName, format == FileFormat.Pdf);
                    // The position is negated, the glyph is scaled by textScale, and the position
                    // is restored, so the glyph is scaled around its own anchor.
                    if (textScale != 1.0)
                    {
                        Vector2 position = glyph.Position;
                        glyph.WriteElement(-position);
                        glyph.WriteNumber(textScale);
                        glyph.WriteElement(position);
                    }
                    // For PDF, a nonzero token 15 gives the glyph an outline built from the
                    // current style's paths and repeat value.
                    if (format == FileFormat.Pdf && Convert.ToBoolean(int.Parse(parts[15])))
                    {
                        glyph.Outline = new Glyph.ContourSet(sheet.Style.Paths, sheet.Style.Repeat);
                    }
                    // Text is kept when its anchor lies inside the window; its extent is not
                    // checked.
                    if (IsInside(lowerBound, upperBound, glyph.Position))
                    {
                        sheet.Entities.Add(glyph);
                    }
                }
                else if (command == StringTable.Get(1874175784))
                {
                    // An elliptic arc is kept if any tessellated point lies inside the window,
                    // unlike lines and arcs, which need both ends inside. The first and last
                    // tessellated points are recorded as endpoints, and an arc that tessellates to
                    // nothing is dropped.
                    EllipticArc arc = EllipticArc.FromStrings(parts);
                    List<Vector2> points = new List<Vector2>();
                    List<int> indices = new List<int>();
                    arc.Tessellate(ref points, ref indices, null);
                    foreach (Vector2 point in points)
                    {
                        if (IsInside(lowerBound, upperBound, point))
                        {
                            sheet.Entities.Add(arc);
                            if (collectEndpoints)
                            {
                                endpoints[points[0]] = 1;
                                endpoints[points[points.Count - 1]] = 1;
                            }
                            break;
                        }
                    }
                }
                else if (command == StringTable.Get(1874175674))
                {
                    ParseStrokePath(parts, line, sheet.Style, sheet.Entities);
                }
                else if (command == StringTable.Get(1874177287))
                {
                    // Same any-point rule as the elliptic arc above.
                    BezierCurve curve = BezierCurve.Parse(parts);
                    List<Vector2> points = new List<Vector2>();
                    List<int> indices = new List<int>();
                    curve.Tessellate(ref points, ref indices, null);
                    foreach (Vector2 point in points)
                    {
                        if (IsInside(lowerBound, upperBound, point))
                        {
                            sheet.Entities.Add(curve);
                            if (collectEndpoints)
                            {
                                endpoints[points[0]] = 1;
                                endpoints[points[points.Count - 1]] = 1;
                            }
                            break;
                        }
                    }
                }
                else if (command == StringTable.Get(1874177298))
                {
                    // The DGN flag changes how Mesh2.Parse reads the tokens.
                    bool isDgn = format == FileFormat.Dgn;
                    Mesh2 mesh = Mesh2.Parse(parts, isDgn);
                    sheet.Entities.Add(mesh);
                }
                else if (command == StringTable.Get(1874175740))
                {
                    ParseContourMesh(parts, line, sheet.Entities);
                }
                else if (command == StringTable.Get(1874175721))
                {
                    ParsePolygon(parts, line, sheet.Entities);
                }
                else if (command == StringTable.Get(1874176147))
                {
                    // A style line replaces the whole style, including its cached offset paths, so
                    // ClipStroke rebuilds them for the new clip.
                    sheet.Style = ParseStyle(parts);
                }
                else if (command == StringTable.Get(1874175840))
                {
                    ParseImage(parts, line, imageCache, sheet.Entities, sheet.Style);
                }
                else if (command == StringTable.Get(1874175624))
                {
                    // A sheet break turns the collected endpoints into coordinate markers on the
                    // closing sheet and clears the set. The new sheet starts with a default style,
                    // no records and no offset, while the bounds window and scale values carry
                    // over.
                    if (collectEndpoints)
                    {
                        foreach (KeyValuePair<Vector2, int> endpoint in endpoints)
                        {
                            sheet.Entities.Add(new CoordinateValue(endpoint.Key));
                        }
                        endpoints.Clear();
                    }
                    sheet = new DrawingSheet();
                    sheets.Add(sheet);
                }
                else if (command == StringTable.Get(1874177333))
                {
                    LinkAnnotation link = LinkAnnotation.Parse(line, parts);
                    sheet.Entities.Add(link);
                }
                else if (command == StringTable.Get(1874176962))
                {
                    // The shared root is added to the entities while its child list is empty or
                    // null, which for a fresh group means the first element line.
                    if (EnumHelpers.IsEmptyOrNull<DrawingElement>(group.children))
                    {
                        sheet.Entities.Add(group);
                    }
                    DrawingElement element = DrawingElement.ParseElement(parts, line);
                    // Level 0 attaches to the root, and level n attaches to stack slot n-1. The
                    // stack is then cut to length `level` and the new element pushed. Example:
                    // levels 0, 1, 1 put A under the root and B under A; then the stack is cut to
                    // [A], and C also goes under A. A level deeper than the stack attaches nowhere
                    // but is still pushed.
                    int level = int.Parse(parts[1]);
                    if (level == 0)
                    {
                        group.children.Add(element);
                    }
                    else if (level <= elementStack.Count)
                    {
                        elementStack[level - 1].children.Add(element);
                    }
                    if (level < elementStack.Count)
                    {
                        elementStack.RemoveRange(level, elementStack.Count - level);
                    }
                    elementStack.Add(element);
                }
            }
            catch (Exception ex)
            {
                // Only these two types propagate; every other parse error silently skips its line.
                if (ex is NotSupportedException || ex is ConversionException)
                {
                    throw;
                }
            }
        }
        reader.Close();
        // The last sheet's endpoint markers are added here, as no break record need follow it.
        if (collectEndpoints)
        {
            foreach (KeyValuePair<Vector2, int> endpoint in endpoints)
            {
                sheet.Entities.Add(new CoordinateValue(endpoint.Key));
            }
        }
        // A drawing scale of exactly zero falls back to the unit scale, or to 0.001 when that is
        // zero too.
        if (drawingScale == 0.0)
        {
            drawingScale = unitScale == 0.0 ? 0.001 : unitScale;
        }
        sheetCount = sheets.Count;
        foreach (DrawingSheet item in sheets)
        {
            foreach (ShapeBase entity in item.Entities)
            {
                // Columns past the record list become -1, so later lookups treat them as having no
                // record. This must run before Records can be set to null below.
                if (entity.Column >= item.Records.Count)
                {
                    entity.Column = -1;
                }
            }
            // skipScaling leaves coordinates unscaled.
            if (drawingScale != 1.0 && !skipScaling)
            {
                foreach (ShapeBase entity in item.Entities)
                {
                    entity.WriteNumber(drawingScale);
                }
            }
            // The offset is applied after scaling, so it is not itself scaled.
            if (item.Offset.HasValue)
            {
                foreach (ShapeBase entity in item.Entities)
                {
                    entity.WriteElement(item.Offset.Value);
                }
            }
            // Clipping runs only when the scaled window reaches past ±limit; ClipToBounds then
            // drops shapes whose box reaches ±1e13. The window is not reset at breaks, so every
            // sheet uses the same one.
            if (lowerBound.X * drawingScale < -limit || upperBound.X * drawingScale > limit || lowerBound.Y * drawingScale < -limit || upperBound.Y * drawingScale > limit)
            {
                item.Entities = ClipToBounds(item.Entities, limit);
            }
            item.Entities = FilterVisible(item.Entities);
            // An empty record list becomes null; HasVisibleRecords treats null as having no
            // records.
            if (item.Records.Count < 1)
            {
                item.Records = null;
            }
            // Extents are computed last, on the final filtered coordinates, with fonts resolved
            // through objectStore when one was passed.
            item.Extents = FlattenEntities(item.Entities, false, false, objectStore);
        }
        return sheets;
    }

    /// <summary>
    /// Drops glyphs of non-positive size, meshes without vertices and elliptic arcs that tessellate
    /// to no points, keeping the order of the rest. Null input returns null.
    /// </summary>
    protected static List<ShapeBase> FilterVisible(List<ShapeBase> entities)
    {
        if (entities == null)
        {
            return null;
        }
        List<ShapeBase> result = new List<ShapeBase>();
        foreach (ShapeBase entity in entities)
        {
            Glyph glyph = entity as Glyph;
            if (glyph != null && glyph.Size <= 0f)
            {
                continue;
            }
            Mesh2 mesh = entity as Mesh2;
            if (mesh != null && mesh.Vertices.Count == 0)
            {
                continue;
            }
            EllipticArc arc = entity as EllipticArc;
            if (arc != null)
            {
                List<Vector2> points = new List<Vector2>();
                List<int> indices = new List<int>();
                arc.Tessellate(ref points, ref indices, null);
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
    /// Keeps shapes whose measured box lies strictly inside ±limit on both axes; a box touching the
    /// limit is dropped. Null input returns null.
    /// </summary>
    protected static List<ShapeBase> ClipToBounds(List<ShapeBase> entities, double limit)
    {
        if (entities == null)
        {
            return null;
        }
        List<ShapeBase> result = new List<ShapeBase>();
        foreach (ShapeBase entity in entities)
        {
            BoundingBox bounds = new BoundingBox();
            entity.ApplyContext(bounds);
            if (bounds.Min.X > -limit && bounds.Min.Y > -limit && bounds.Max.X < limit && bounds.Max.Y < limit)
            {
                result.Add(entity);
            }
        }
        return result;
    }

    /// <summary>
    /// Lower-cases the path and maps its extension by exact match against table strings; anything
    /// else is Unknown.
    /// </summary>
    internal static FileFormat DetectFormat(string path)
    {
        string extension = Path.GetExtension(path.ToLower());
        if (extension == StringTable.Get(1874173689))
        {
            return FileFormat.Dwg;
        }
        if (extension == StringTable.Get(1874089276))
        {
            return FileFormat.Dwfx;
        }
        if (extension == StringTable.Get(1874175657))
        {
            return FileFormat.Dgn;
        }
        if (extension == StringTable.Get(1874095767))
        {
            return FileFormat.Pdf;
        }
        if (extension == StringTable.Get(1874175582))
        {
            return FileFormat.Dvg;
        }
        if (extension == StringTable.Get(1874170353))
        {
            return FileFormat.DvgZip;
        }
        if (extension == StringTable.Get(1874175571))
        {
            return FileFormat.Dxf;
        }
        return FileFormat.Unknown;
    }

    /// <summary>
    /// Loads an already parsed XML element with empty settings; the detected format is discarded.
    /// </summary>
    public static void ReadXmlDrawing(XElement element, ref DrawingSheet sheet, Func<string, bool> filter)
    {
        FileFormat format;
        PathXmlLoader.Load(element, ref sheet, out format, new Dictionary<string, string[]>(), filter);
    }

    /// <summary>
    /// Reads lines up to and including the end marker, keeping only line and arc records, both
    /// filtered by the window. The group takes row and column from its first shape, and null is
    /// returned when no shape survived.
    /// </summary>
    internal static ElementGroup ReadInsertBlock(TextReader reader, Vector2 lowerBound, Vector2 upperBound, bool collectEndpoints, Dictionary<Vector2, int> endpoints)
    {
        string line = reader.ReadLine();
        List<ShapeBase> entities = new List<ShapeBase>();
        while (line != StringTable.Get(1874176409))
        {
            string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 1)
            {
                if (parts[0] == StringTable.Get(1874173259))
                {
                    AddLine(parts, entities, lowerBound, upperBound, collectEndpoints, endpoints);
                }
                else if (parts[0] == StringTable.Get(1874177445))
                {
                    AddArc(parts, entities, lowerBound, upperBound, collectEndpoints, endpoints);
                }
            }
            line = reader.ReadLine();
        }
        if (entities.Count > 0)
        {
            return new ElementGroup(entities, entities[0].Row, entities[0].Column);
        }
        return null;
    }

    /// <summary>
    /// A segment is kept only if both ends lie inside the window, and only kept segments add
    /// endpoints.
    /// </summary>
    private static void AddLine(string[] parts, List<ShapeBase> entities, Vector2 lowerBound, Vector2 upperBound, bool collectEndpoints, Dictionary<Vector2, int> endpoints)
    {
        LineSegment segment = LineSegment.Parse(parts);
        if (IsInside(lowerBound, upperBound, segment.StartPoint) && IsInside(lowerBound, upperBound, segment.EndPoint))
        {
            entities.Add(segment);
            if (collectEndpoints)
            {
                endpoints[segment.StartPoint] = 1;
                endpoints[segment.EndPoint] = 1;
            }
        }
    }

    /// <summary>
    /// Same both-ends rule as AddLine, applied to the arc's start and end points.
    /// </summary>
    private static void AddArc(string[] parts, List<ShapeBase> entities, Vector2 lowerBound, Vector2 upperBound, bool collectEndpoints, Dictionary<Vector2, int> endpoints)
    {
        ArcEntity arc = ArcEntity.Parse(parts);
        if (IsInside(lowerBound, upperBound, arc.Start) && IsInside(lowerBound, upperBound, arc.End))
        {
            entities.Add(arc);
            if (collectEndpoints)
            {
                endpoints[arc.Start] = 1;
                endpoints[arc.End] = 1;
            }
        }
    }

    /// <summary>
    /// Replaces the mesh's vertices with the contours concatenated contour by contour, and fills
    /// Triangles with the indices computed over that same list of contours.
    /// </summary>
    private static void SetTriangulation(Mesh2 mesh, List<List<Vector2>> contours)
    {
        mesh.Vertices.Clear();
        mesh.Triangles.Clear();
        foreach (List<Vector2> contour in contours)
        {
            mesh.Vertices.AddRange(contour);
        }
        foreach (int index in PointIndexing.ComputeIndices(contours, CompareKind.Default))
        {
            mesh.Triangles.Add(index);
        }
    }

    /// <summary>
    /// The line is split on ';'. The first section is the header already tokenised in parts, and
    /// each later section is a polyline of x y pairs. Edges link consecutive vertices within a
    /// section but never across sections. Example: sections of 3 and 2 points give vertices 0–4 and
    /// edges (0,1), (1,2), (3,4).
    /// </summary>
    private static void ParsePolygon(string[] parts, string line, List<ShapeBase> entities)
    {
        string[] sections = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        Mesh2 mesh = new Mesh2(int.Parse(parts[2]), int.Parse(parts[2]), double.Parse(parts[3], Cultures.Invariant), int.Parse(parts[1]), null, false, null);
        int start = 0;
        for (int i = 1; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < values.Length; j += 2)
            {
                mesh.Vertices.Add(new Vector2(double.Parse(values[j], Cultures.Invariant), double.Parse(values[j + 1], Cultures.Invariant)));
            }
            for (int k = start; k < mesh.Vertices.Count - 1; k++)
            {
                mesh.Edges.Add(k);
                mesh.Edges.Add(k + 1);
            }
            start = mesh.Vertices.Count;
        }
        // A nonzero token 4 sets IsEnabled; token 5 is cast straight to the closure kind.
        mesh.IsEnabled = Convert.ToBoolean(int.Parse(parts[4]));
        mesh.Closure = (Mesh2.ClosureKind)int.Parse(parts[5]);
        entities.Add(mesh);
    }

    /// <summary>
    /// Flattens a cubic Bézier recursively. The two cross products measure how far the control
    /// points sit off the chord; their sum is divided by the squared chord length. While that ratio
    /// exceeds tolerance and depth is under 12, the curve is split at t = 0.5 with de Casteljau
    /// midpoints. Only each leaf's end point is appended, so the caller must already have added the
    /// start. At most 2^12 = 4096 points are added per curve.
    /// </summary>
    private static void SubdivideBezier(Vector2 start, Vector2 control1, Vector2 control2, Vector2 end, Mesh2 mesh, double tolerance, int depth)
    {
        double lengthSquared = start.DistanceSquaredTo(end);
        double deviation1 = Math.Abs((end.X - start.X) * (start.Y - control1.Y) - (start.X - control1.X) * (end.Y - start.Y));
        double deviation2 = Math.Abs((end.X - start.X) * (start.Y - control2.Y) - (start.X - control2.X) * (end.Y - start.Y));
        // The 1e-09 keeps the ratio finite when start and end coincide.
        if ((deviation1 + deviation2) / (lengthSquared + 1e-09) > tolerance && depth < 12)
        {
            Vector2 mid01 = (start + control1) / 2.0;
            Vector2 mid12 = (control1 + control2) / 2.0;
            Vector2 mid23 = (control2 + end) / 2.0;
            Vector2 mid012 = (mid01 + mid12) / 2.0;
            Vector2 mid123 = (mid12 + mid23) / 2.0;
            Vector2 middle = (mid012 + mid123) / 2.0;
            SubdivideBezier(start, mid01, mid012, middle, mesh, tolerance, depth + 1);
            SubdivideBezier(middle, mid123, mid23, end, mesh, tolerance, depth + 1);
            return;
        }
        mesh.Vertices.Add(end);
    }

    /// <summary>
    /// Splits a ':'-separated path into runs of straight and curved sections; IsFilled here marks a
    /// curve run. A run closes when the kind changes or when a section's start differs from the
    /// run's last vertex. Each run becomes its own Mesh2 with the header's group, width and column.
    /// Each run then gets its cap handling before ClipStroke clips and emits it.
    /// </summary>
    private static void ParseStrokePath(string[] parts, string line, LineStyle style, List<ShapeBase> entities)
    {
        int group = int.Parse(parts[2]);
        double width = double.Parse(parts[3], Cultures.Invariant);
        int column = int.Parse(parts[1]);
        int capMode = int.Parse(parts[4]);
        string[] sections = line.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        List<Mesh2> paths = new List<Mesh2>();
        Mesh2 current = new Mesh2(group, group, width, column, null, false, null);
        foreach (string section in sections.Skip(1))
        {
            string[] values = section.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            string command = values[0];
            Vector2 point = new Vector2(double.Parse(values[1], Cultures.Invariant), double.Parse(values[2], Cultures.Invariant));
            // When a run closes because of a gap, the two runs are bridged. After a curve run, the
            // new run starts at its last vertex; after a straight run, the gap point is appended
            // to it. On a kind change at a shared point, the new run simply starts with that
            // point.
            bool switchesKind = (command == StringTable.Get(1874173259) && current.IsFilled) || (command == StringTable.Get(1874175560) && !current.IsFilled);
            bool continues = current.Vertices.Count > 0 && current.Vertices[current.Vertices.Count - 1] == point;
            if (current.Vertices.Count > 0 && (switchesKind || !continues))
            {
                Mesh2 previous = current;
                paths.Add(current);
                current = new Mesh2(group, group, width, column, null, false, null);
                if (!continues)
                {
                    if (previous.IsFilled)
                    {
                        current.Vertices.Add(previous.Vertices.Last());
                    }
                    else
                    {
                        previous.Vertices.Add(point);
                    }
                }
                continues = false;
            }
            if (!continues)
            {
                current.Vertices.Add(point);
            }
            if (command == StringTable.Get(1874173259))
            {
                current.IsFilled = false;
                // Straight sections list further x y pairs after the start point, and each is
                // appended as a vertex.
                for (int i = 3; i < values.Length; i += 2)
                {
                    current.Vertices.Add(new Vector2(double.Parse(values[i], Cultures.Invariant), double.Parse(values[i + 1], Cultures.Invariant)));
                }
            }
            else if (command == StringTable.Get(1874175560))
            {
                current.IsFilled = true;
                Vector2 control1 = new Vector2(double.Parse(values[3], Cultures.Invariant), double.Parse(values[4], Cultures.Invariant));
                Vector2 control2 = new Vector2(double.Parse(values[5], Cultures.Invariant), double.Parse(values[6], Cultures.Invariant));
                Vector2 end = new Vector2(double.Parse(values[7], Cultures.Invariant), double.Parse(values[8], Cultures.Invariant));
                // Tolerance comes from half the sum of the chord and control polygon lengths:
                // under 3 gives 0.35, under 10 gives 0.2, under 25 gives 0.1, otherwise 0.01.
                // Example: (0,0), (1,0), (2,0), (3,0) gives (3+1+1+1)/2 = 3, so the tolerance is
                // 0.2.
                double length = (point.DistanceTo(end) + point.DistanceTo(control1) + control1.DistanceTo(control2) + control2.DistanceTo(end)) / 2.0;
                double tolerance = 0.01;
                if (length < 3.0)
                {
                    tolerance = 0.35;
                }
                else if (length < 10.0)
                {
                    tolerance = 0.2;
                }
                else if (length < 25.0)
                {
                    tolerance = 0.1;
                }
                SubdivideBezier(point, control1, control2, end, current, tolerance, 0);
            }
        }
        if (current.Vertices.Count > 0)
        {
            paths.Add(current);
        }
        foreach (Mesh2 path in paths)
        {
            // Cap mode 2 pushes both end vertices outward by half the width along their end
            // segments. If either direction came out NaN, the ends are left unchanged.
            if (capMode == 2)
            {
                Vector2 startDirection = path.Vertices[0] - path.Vertices[1];
                startDirection.Normalize();
                Vector2 endDirection = path.Vertices[path.Vertices.Count - 1] - path.Vertices[path.Vertices.Count - 2];
                endDirection.Normalize();
                if (!double.IsNaN(startDirection.X) && !double.IsNaN(endDirection.X))
                {
                    path.Vertices[0] += startDirection * path.Width * 0.5;
                    path.Vertices[path.Vertices.Count - 1] += endDirection * path.Width * 0.5;
                }
            }
            // Only cap mode 1 sets IsEnabled; OutlineStroke reads it to add round caps.
            int enabled = capMode != 1 ? 0 : capMode;
            path.IsEnabled = Convert.ToBoolean(enabled);
            ClipStroke(path, style, entities);
        }
    }

    /// <summary>
    /// Each ';' section after the header is a polyline, and every consecutive point pair becomes
    /// its own LineSegment, using tokens 1 and 2 of the header. Example: three points (six values)
    /// give two segments.
    /// </summary>
    private static void ParseSegments(string[] parts, string line, List<ShapeBase> entities)
    {
        string[] sections = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < values.Length - 2; j += 2)
            {
                LineSegment segment = new LineSegment(new Vector2(double.Parse(values[j], Cultures.Invariant), double.Parse(values[j + 1], Cultures.Invariant)), new Vector2(double.Parse(values[j + 2], Cultures.Invariant), double.Parse(values[j + 3], Cultures.Invariant)), int.Parse(parts[1]), int.Parse(parts[2]), null);
                entities.Add(segment);
            }
        }
    }

    /// <summary>
    /// Every ';' section, the first one included, is one contour. Its token 5 is the point count,
    /// its coordinates start at token 7 and token 6 is skipped. The mesh header fields come from
    /// parts, the first section's tokens.
    /// </summary>
    private static void ParseContourMesh(string[] parts, string line, List<ShapeBase> entities)
    {
        string[] sections = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        Mesh2 mesh = new Mesh2(int.Parse(parts[1]), int.Parse(parts[2]), double.Parse(parts[3], Cultures.Invariant), int.Parse(parts[4]), null, false, null);
        List<List<Vector2>> contours = new List<List<Vector2>>();
        for (int i = 0; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            int offset = 5;
            int count = int.Parse(values[offset]);
            contours.Add(new List<Vector2>());
            for (int j = 0; j < count; j++)
            {
                contours[i].Add(new Vector2(double.Parse(values[offset + 2 + j * 2], Cultures.Invariant), double.Parse(values[offset + 3 + j * 2], Cultures.Invariant)));
            }
        }
        SetTriangulation(mesh, contours);
        entities.Add(mesh);
    }

    /// <summary>
    /// Token 1 is the repeat value and the rest are x y pairs. A marker token from the table opens
    /// a new path and is skipped. A pair before any marker finds no path in the list, so the tokens
    /// must begin with a marker.
    /// </summary>
    private static LineStyle ParseStyle(string[] parts)
    {
        LineStyle style = new LineStyle();
        style.Repeat = int.Parse(parts[1]);
        for (int i = 0; 2 + i + 1 < parts.Length; i += 2)
        {
            if (parts[2 + i] == StringTable.Get(1874175611))
            {
                style.Paths.Add(new List<Vector2>());
                i++;
            }
            style.Paths[style.Paths.Count - 1].Add(new Vector2(double.Parse(parts[2 + i], Cultures.Invariant), double.Parse(parts[2 + i + 1], Cultures.Invariant)));
        }
        return style;
    }

    /// <summary>
    /// Zero-width paths become one LineSegment per consecutive vertex pair. Wider paths stay a
    /// single mesh whose edges chain the vertices, and IsEnabled is set when the first and last
    /// vertices are equal.
    /// </summary>
    private static void EmitPath(Mesh2 path, List<ShapeBase> entities)
    {
        if (path.Width == 0.0)
        {
            for (int i = 0; i < path.Vertices.Count - 1; i++)
            {
                LineSegment segment = new LineSegment(path.Vertices[i], path.Vertices[i + 1], path.Row, path.Column, null);
                entities.Add(segment);
            }
            return;
        }
        for (int i = 0; i < path.Vertices.Count - 1; i++)
        {
            path.Edges.Add(i);
            path.Edges.Add(i + 1);
        }
        if (path.Vertices[0] == path.Vertices[path.Vertices.Count - 1])
        {
            path.IsEnabled = true;
        }
        entities.Add(path);
    }

    /// <summary>
    /// Builds a closed outline around a wide path. For each segment, both ends are offset by half
    /// the width along the perpendicular: right-side points go straight into the outline, left-side
    /// points are kept apart. Round caps are inserted when IsEnabled, then the left side is
    /// appended in reverse to close the loop. The outline is intersected with the style's paths,
    /// and the result is triangulated into the same mesh, which is then added to entities.
    /// </summary>
    private static void OutlineStroke(Mesh2 path, LineStyle style, List<ShapeBase> entities)
    {
        List<Vector2> leftSide = new List<Vector2>();
        List<Vector2> outline = new List<Vector2>();
        // Cap points grow with the square root of the width: width 9 gives 12 steps spaced π/13
        // apart.
        int capSteps = (int)(Math.Sqrt(path.Width) * 4.0);
        float stepAngle = (float)(Math.PI / (capSteps + 1));
        path.Edges.Clear();
        Vector2 leftStart = new Vector2(0.0, 0.0);
        Vector2 rightStart = new Vector2(0.0, 0.0);
        Vector2 leftEnd = new Vector2(0.0, 0.0);
        Vector2 rightEnd = new Vector2(0.0, 0.0);
        Vector2 normal = new Vector2(0.0, 0.0);
        Vector2 start = new Vector2(0.0, 0.0);
        Vector2 end = new Vector2(0.0, 0.0);
        for (int i = 0; i < path.Vertices.Count - 1; i++)
        {
            start = path.Vertices[i];
            end = path.Vertices[i + 1];
            bool reachedEnd = false;
            // Repeated vertices are skipped by advancing i; running off the end stops segment
            // building.
            while (start == end)
            {
                // A two-vertex path whose points coincide becomes a clipped circle of width 9 → 24
                // points when IsEnabled, and otherwise produces nothing.
                if (path.Vertices.Count == 2)
                {
                    if (path.IsEnabled)
                    {
                        int circleSteps = (int)(Math.Sqrt(path.Width) * 8.0);
                        float circleAngle = (float)(Math.PI * 2.0 / circleSteps);
                        for (int k = 0; k < circleSteps; k++)
                        {
                            float x = (float)(path.Vertices[i].X + path.Width * 0.5 * Math.Cos(k * circleAngle));
                            float y = (float)(path.Vertices[i].Y + path.Width * 0.5 * Math.Sin(k * circleAngle));
                            leftSide.Add(new Vector2(x, y));
                        }
                        PolygonSet dot = new PolygonSet(new List<List<Vector2>> { leftSide });
                        PolygonSet clip = new PolygonSet(style.Paths);
                        List<List<Vector2>> clipped = clip.Intersect(dot, style.Repeat, false, style.Segments).ToNestedPoints();
                        SetTriangulation(path, clipped);
                        entities.Add(path);
                    }
                    return;
                }
                i++;
                if (i + 1 > path.Vertices.Count - 1)
                {
                    reachedEnd = true;
                    break;
                }
                start = path.Vertices[i];
                end = path.Vertices[i + 1];
            }
            if (reachedEnd)
            {
                break;
            }
            // normal is the normalised swapped direction, scaled to half the width and with its Y
            // negated; left points add it and right points subtract it.
            normal = Vector2.Normalized((end - start).Swapped) * path.Width * 0.5;
            normal.Y = -normal.Y;
            leftStart = start + normal;
            rightStart = start - normal;
            // The start cap is swept only on the first segment, around the first vertex, beginning
            // from the right-side offset direction.
            if (path.IsEnabled && i == 0)
            {
                Vector2 direction = rightStart - start;
                float angle = (float)Math.Atan2(direction.Y, direction.X);
                for (int k = capSteps; k > 0; k--)
                {
                    float x = (float)(path.Vertices[i].X + path.Width * 0.5 * Math.Cos(angle + k * stepAngle));
                    float y = (float)(path.Vertices[i].Y + path.Width * 0.5 * Math.Sin(angle + k * stepAngle));
                    outline.Add(new Vector2(x, y));
                }
            }
            leftEnd = end + normal;
            rightEnd = end - normal;
            outline.Add(rightStart);
            outline.Add(rightEnd);
            leftSide.Add(leftStart);
            leftSide.Add(leftEnd);
        }
        // The end cap uses the last segment's left end and end point and sweeps around the final
        // vertex.
        if (path.IsEnabled)
        {
            Vector2 direction = leftEnd - end;
            float angle = (float)Math.Atan2(direction.Y, direction.X);
            for (int k = capSteps; k > 0; k--)
            {
                float x = (float)(path.Vertices[path.Vertices.Count - 1].X + path.Width * 0.5 * Math.Cos(angle + k * stepAngle));
                float y = (float)(path.Vertices[path.Vertices.Count - 1].Y + path.Width * 0.5 * Math.Sin(angle + k * stepAngle));
                outline.Add(new Vector2(x, y));
            }
        }
        for (int k = leftSide.Count - 1; k > -1; k--)
        {
            outline.Add(leftSide[k]);
        }
        PolygonSet shape = new PolygonSet(new List<List<Vector2>> { outline });
        PolygonSet clipArea = new PolygonSet(style.Paths);
        List<List<Vector2>> result = clipArea.Intersect(shape, style.Repeat, false, style.Segments).ToNestedPoints();
        SetTriangulation(path, result);
        entities.Add(path);
    }

    /// <summary>
    /// Decides how a stroke meets the style's paths; with no paths it is emitted unchanged. A first
    /// containment result of 1 emits directly, and -1 drops a zero-width path. Next the paths are
    /// grown by a margin and containment is checked again: -1 drops, 1 emits and 0 leads to
    /// clipping.
    /// </summary>
    private static void ClipStroke(Mesh2 path, LineStyle style, List<ShapeBase> entities)
    {
        if (style.Paths.Count > 0)
        {
            int containment = Geometry2D.ClassifyContainment(path.Vertices, style.Paths, style.Repeat);
            if (containment == -1 && path.Width == 0.0)
            {
                return;
            }
            if (containment == 1)
            {
                EmitPath(path, entities);
                return;
            }
            // The margin is half the width plus 0.001, or 0.001 for zero width; width 4 gives
            // 2.001.
            float margin = (float)(path.Width == 0.0 ? 0.001 : path.Width / 2.0 + 0.001);
            // The offset paths are rebuilt only when none are cached or the margin differs exactly
            // from the one they were built with.
            if (style.CachedPaths.Count == 0 || margin != style.Tolerance)
            {
                style.Tolerance = margin;
                PolygonSet clip = new PolygonSet(style.Paths);
                style.CachedPaths = clip.Offset(margin, style.Segments, Clipper2Lib.JoinType.Miter, Clipper2Lib.EndType.Polygon).ToNestedPoints();
            }
            int innerContainment = Geometry2D.ClassifyContainment(path.Vertices, style.CachedPaths, style.Repeat);
            if (innerContainment == -1)
            {
                return;
            }
            if (innerContainment == 1)
            {
                EmitPath(path, entities);
                return;
            }
            // Partially covered strokes wider than 5 are outlined as polygons instead of cut as
            // lines.
            if (path.Width > 5.0 && innerContainment == 0)
            {
                OutlineStroke(path, style, entities);
                return;
            }
            if (innerContainment == 0)
            {
                PolygonSet stroke = new PolygonSet(path.Vertices);
                PolygonSet clipArea = new PolygonSet(style.Paths);
                List<List<Vector2>> pieces = clipArea.Intersect(stroke, style.Repeat, true, style.Segments).ToNestedPoints();
                // When the intersection yields no pieces, the stroke falls back to outlining.
                if (pieces.Count == 0)
                {
                    OutlineStroke(path, style, entities);
                    return;
                }
                for (int i = 0; i < pieces.Count; i++)
                {
                    // Each piece becomes a fresh mesh sharing row, group, width and column, and
                    // goes to EmitPath without being clipped again.
                    EmitPath(new Mesh2(path.Row, path.Group, path.Width, path.Column, null, false, null) { Vertices = pieces[i] }, entities);
                }
            }
        }
        else
        {
            EmitPath(path, entities);
        }
    }

    /// <summary>
    /// Loads an image quad whose file path follows the separator; a missing file adds nothing.
    /// Without clip paths, anchors are read from the line's tokens. With clip paths, the quad is
    /// intersected and triangulated, and each new vertex gets anchors mapped back into the quad.
    /// Image bytes are shared by MD5 hash.
    /// </summary>
    private static void ParseImage(string[] parts, string line, Dictionary<string, byte[]> imageCache, List<ShapeBase> entities, LineStyle style)
    {
        List<List<Vector2>> clipPaths = style.Paths;
        int pathIndex = line.IndexOf(StringTable.Get(1874077284)) + 1;
        string imagePath = line.Substring(pathIndex);
        if (!File.Exists(imagePath))
        {
            return;
        }
        Mesh2 image = Mesh2.Parse(parts, false);
        int anchorCount = int.Parse(parts[5]);
        int indexCount = int.Parse(parts[6]);
        // Skips 7 header tokens, anchorCount x y pairs, indexCount indices and one more token.
        // Example: 4 anchors and 6 indices give 7+8+6+1 = 22.
        int anchorStart = 7 + anchorCount * 2 + indexCount + 1;
        if (clipPaths.Count > 0)
        {
            Vector2 origin = image.Vertices[3];
            Vector2 corner = image.Vertices[2];
            Vector2 top = image.Vertices[0];
            Vector2 axisU = corner - origin;
            Vector2 axisV = top - origin;
            Vector2 inverseU = new Vector2(axisV.Y, -axisV.X);
            Vector2 inverseV = new Vector2(-axisU.Y, axisU.X);
            // rowU and rowV are the inverse of the matrix whose columns are the edges from vertex
            // 3 to vertex 2 and to vertex 0. Example: axisU (2,0) and axisV (0,4) give factor 1/8,
            // rowU (0.5,0) and rowV (0,0.25), so the point origin+(1,2) maps to (0.5,0.5).
            double determinant = 1.0 / (axisU.X * axisV.Y - axisV.X * axisU.Y);
            Vector2 rowU = inverseU * determinant;
            Vector2 rowV = inverseV * determinant;
            PolygonSet imageArea = new PolygonSet(new List<List<Vector2>> { image.Vertices });
            PolygonSet clipArea = new PolygonSet(clipPaths);
            List<List<Vector2>> clipped = clipArea.Intersect(imageArea, 0, false, style.Segments).ToNestedPoints();
            SetTriangulation(image, clipped);
            // An intersection that leaves no vertices drops the image.
            if (image.Vertices.Count == 0)
            {
                return;
            }
            for (int i = 0; i < image.Vertices.Count; i++)
            {
                Vector2 offset = image.Vertices[i] - origin;
                double u = rowU.X * offset.X + rowU.Y * offset.Y;
                double v = rowV.X * offset.X + rowV.Y * offset.Y;
                image.Anchors.Add(new Vector2(u, v));
            }
        }
        else
        {
            for (int i = 0; i < anchorCount * 2; i += 2)
            {
                image.Anchors.Add(new Vector2(double.Parse(parts[anchorStart + i], Cultures.Invariant), double.Parse(parts[anchorStart + i + 1], Cultures.Invariant)));
            }
        }
        byte[] data = File.ReadAllBytes(imagePath);
        string hash = Hashing.ComputeMd5Base64(data);
        byte[] cached;
        if (imageCache.TryGetValue(hash, out cached))
        {
            data = cached;
        }
        else
        {
            imageCache.Add(hash, data);
        }
        image.Payload = data;
        entities.Add(image);
    }

    /// <summary>
    /// Turns each pair of hex digits into a byte. The input must have even length, since the last
    /// pair's Substring needs two characters.
    /// </summary>
    public static byte[] HexToBytes(string text)
    {
        return Enumerable.Range(0, text.Length)
            .Where(index => index % 2 == 0)
            .Select(index => Convert.ToByte(text.Substring(index, 2), 16))
            .ToArray();
    }

    /// <summary>
    /// Inclusive on all four edges.
    /// </summary>
    private static bool IsInside(Vector2 lowerBound, Vector2 upperBound, Vector2 point)
    {
        return point.X >= lowerBound.X && point.Y >= lowerBound.Y && point.X <= upperBound.X && point.Y <= upperBound.Y;
    }

    /// <summary>
    /// Indented output, no XML declaration, UTF-8 without a byte-order mark, and line breaks
    /// replaced by a table string.
    /// </summary>
    public static XmlWriterSettings CreateWriterSettings()
    {
        return new XmlWriterSettings
        {
            Indent = true,
            IndentChars = StringTable.Get(1874175438),
            OmitXmlDeclaration = true,
            Encoding = new UTF8Encoding(false),
            NewLineChars = StringTable.Get(1874120541),
            NewLineHandling = NewLineHandling.Replace
        };
    }

    /// <summary>
    /// When the extension matches the zipped format, writes a single entry inside a new zip, named
    /// after the file with the plain format's extension. Otherwise it writes the XML straight to
    /// the path. The nested usings dispose the writer before the entry and the archive, so the XML
    /// is flushed into the entry.
    /// </summary>
    public static void SaveDrawing(List<ShapeBase> entities, List<BlockRecord> records, FileFormat format, string path)
    {
        XmlWriterSettings settings = CreateWriterSettings();
        if (Path.GetExtension(path).ToLower() == StringTable.Get(1874170353))
        {
            using (FileStream stream = new FileStream(path, FileMode.Create))
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
            using (Stream entryStream = archive.CreateEntry(Path.GetFileNameWithoutExtension(path) + StringTable.Get(1874175582), CompressionLevel.Optimal).Open())
            using (XmlWriter writer = XmlWriter.Create(entryStream, settings))
            {
                WriteDocument(writer, entities, records, format);
            }
            return;
        }
        using (XmlWriter writer = XmlWriter.Create(path, settings))
        {
            WriteDocument(writer, entities, records, format);
        }
    }

    /// <summary>
    /// Measures the shapes without initialising them and writes a raw prefix. The root gets a fixed
    /// attribute, the min and max corners as invariant "x&lt;sep&gt;y" strings, and the format
    /// name. Null record slots become hidden records with empty content, so later records keep
    /// their positions. Each shape is written with 5 decimals.
    /// </summary>
    public static void WriteDocument(XmlWriter writer, List<ShapeBase> entities, List<BlockRecord> records, FileFormat format)
    {
        BoundingBox bounds = FlattenEntities(entities, false, true, null);
        writer.WriteRaw(StringTable.Get(1874107130));
        writer.WriteStartElement(StringTable.Get(1874175430));
        writer.WriteAttributeString(StringTable.Get(1874128034), StringTable.Get(1874088679));
        writer.WriteAttributeString(StringTable.Get(1874175468), bounds.Min.X.ToString(Cultures.Invariant) + StringTable.Get(1874120500) + bounds.Min.Y.ToString(Cultures.Invariant));
        writer.WriteAttributeString(StringTable.Get(1874175391), bounds.Max.X.ToString(Cultures.Invariant) + StringTable.Get(1874120500) + bounds.Max.Y.ToString(Cultures.Invariant));
        writer.WriteAttributeString(StringTable.Get(1874170488), format.ToString());
        foreach (BlockRecord record in records ?? new List<BlockRecord>())
        {
            (record ?? new BlockRecord { Content = string.Empty, IsHidden = true }).ToXElement().WriteTo(writer);
        }
        foreach (ShapeBase entity in entities)
        {
            entity.ToXElement(true, 5).WriteTo(writer);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
    }

    /// <summary>
    /// Builds the root in memory, formatting the corners with a table prefix followed by `decimals`
    /// zeros. With null entities the root has only the fixed attribute, and records are added only
    /// when entities exist. No format attribute is written.
    /// </summary>
    public static XElement ToXElement(List<ShapeBase> entities, List<BlockRecord> records, int decimals)
    {
        XElement root = new XElement(StringTable.Get(1874175430));
        root.Add(new XAttribute(StringTable.Get(1874128034), StringTable.Get(1874088679)));
        if (entities != null)
        {
            string numberFormat = StringTable.Get(1874177227) + new string('0', decimals);
            BoundingBox bounds = FlattenEntities(entities, false, true, null);
            root.Add(new XAttribute(StringTable.Get(1874175468), bounds.Min.X.ToString(numberFormat, Cultures.Invariant) + StringTable.Get(1874120500) + bounds.Min.Y.ToString(numberFormat, Cultures.Invariant)));
            root.Add(new XAttribute(StringTable.Get(1874175391), bounds.Max.X.ToString(numberFormat, Cultures.Invariant) + StringTable.Get(1874120500) + bounds.Max.Y.ToString(numberFormat, Cultures.Invariant)));
            if (records != null)
            {
                foreach (BlockRecord record in records)
                {
                    root.Add((record ?? new BlockRecord { Content = string.Empty, IsHidden = true }).ToXElement());
                }
            }
            foreach (ShapeBase entity in entities)
            {
                root.Add(entity.ToXElement(true, decimals));
            }
        }
        return root;
    }

    /// <summary>
    /// Uses a scale of 1.
    /// </summary>
    public static void ExportSvg(string sourcePath, string targetPath, bool skipScaling, bool exportOption, bool includeBlocks)
    {
        ExportSvg(sourcePath, targetPath, skipScaling, exportOption, 1.0, includeBlocks);
    }

    /// <summary>
    /// Reads only the first sheet and scales every shape by scale. It then serialises with six
    /// decimals, applies a fixed chain of text replacements and writes the result as text.
    /// </summary>
    public static void ExportSvg(string sourcePath, string targetPath, bool skipScaling, bool exportOption, double scale, bool includeBlocks)
    {
        DrawingSheet sheet = ReadDrawing(sourcePath, false, skipScaling, exportOption, includeBlocks, null, false, null)[0];
        foreach (ShapeBase entity in sheet.Entities)
        {
            entity.WriteNumber(scale);
        }
        string content = ToXElement(sheet.Entities, sheet.Records, 6).ToString()
            .Replace(StringTable.Get(1874175378), StringTable.Get(1874175369))
            .Replace(StringTable.Get(1874175419), StringTable.Get(1874175410))
            .Replace(StringTable.Get(1874175396), StringTable.Get(1874175323))
            .Replace(StringTable.Get(1874175309), StringTable.Get(1874175301))
            .Replace(StringTable.Get(1874175352), StringTable.Get(1874175343))
            .Replace(StringTable.Get(1874175329), StringTable.Get(1874175257))
            .Replace(StringTable.Get(1874175244), StringTable.Get(1874175235));
        File.WriteAllText(targetPath, content);
    }

    /// <summary>
    /// reserved is ignored.
    /// </summary>
    public static void ExportSvg(string sourcePath, string targetPath, bool skipScaling, bool exportOption, double scale, bool includeBlocks, bool reserved)
    {
        ExportSvg(sourcePath, targetPath, skipScaling, exportOption, scale, includeBlocks);
    }

    /// <summary>
    /// Replaces every match of a table pattern in input.
    /// </summary>
    public static string ReplaceRegex(string input, string replacement)
    {
        string pattern = StringTable.Get(1874175285);
        return Regex.Replace(input, pattern, replacement);
    }

    /// <summary>
    /// Visibility and content for one record; Index is the slot it occupies in a sheet's record
    /// list, which shapes reference through Column.
    /// </summary>
    public sealed class BlockRecord
    {
        public int Index;
        public bool IsHidden;
        public string Content;

        /// <summary>
        /// Joins a table prefix, 1 or 0 for hidden, a separator and the content, with each
        /// separator occurrence in the content replaced by another table string.
        /// </summary>
        public override string ToString()
        {
            int hidden = IsHidden ? 1 : 0;
            return StringTable.Get(1874175894) + hidden.ToString() + StringTable.Get(1874120500) + Content.Replace(StringTable.Get(1874120500), StringTable.Get(1874104204));
        }

        /// <summary>
        /// Content has the pattern matches replaced; IsHidden is written as bool's "True" or
        /// "False".
        /// </summary>
        public XElement ToXElement()
        {
            return new XElement(StringTable.Get(1874170473),
                new XAttribute(StringTable.Get(1874118021), ReplaceRegex(Content, StringTable.Get(1874104204))),
                new XAttribute(StringTable.Get(1874170397), IsHidden.ToString()));
        }

        /// <summary>
        /// Token 1 is the index. The record is hidden when tokens 2 and 3 sum above zero, e.g. 0
        /// and 1. Content is everything after the first separator occurrence.
        /// </summary>
        public static BlockRecord Parse(string[] parts, string line)
        {
            BlockRecord record = new BlockRecord();
            record.Index = int.Parse(parts[1], Cultures.Invariant);
            record.IsHidden = int.Parse(parts[2], Cultures.Invariant) + int.Parse(parts[3], Cultures.Invariant) > 0;
            int nameIndex = line.IndexOf(StringTable.Get(1874077284)) + 1;
            record.Content = line.Substring(nameIndex);
            return record;
        }
    }

    /// <summary>
    /// Clip state for a sheet: Paths are the clip polygons, and CachedPaths are those polygons
    /// grown by Tolerance. Repeat and Segments are passed to the polygon operations, and scale
    /// lines lower or raise Segments.
    /// </summary>
    public sealed class LineStyle
    {
        /// <summary>
        /// The margin the cache was built with; it is compared exactly.
        /// </summary>
        public float Tolerance;
        public List<List<Vector2>> Paths = new List<List<Vector2>>();
        public List<List<Vector2>> CachedPaths = new List<List<Vector2>>();
        public int Repeat = 1;
        public int Segments = 8;
    }

    /// <summary>
    /// One page of results: the shapes, a translation applied after scaling, records indexed by
    /// shape Column, the style active during parsing and the measured extents.
    /// </summary>
    public sealed class DrawingSheet
    {
        public List<ShapeBase> Entities;
        public bool IsMarked;
        public Vector2? Offset;
        public List<BlockRecord> Records;
        public LineStyle Style;
        public BoundingBox Extents;

        public DrawingSheet()
        {
            Entities = new List<ShapeBase>();
            Records = new List<BlockRecord>();
            Style = new LineStyle();
        }

        /// <summary>
        /// Keeps the given lists as they are and creates a fresh style.
        /// </summary>
        public DrawingSheet(List<ShapeBase> entities, List<BlockRecord> records)
        {
            Entities = entities;
            Records = records;
            Style = new LineStyle();
        }

        public IEnumerable<Glyph> GetEntities()
        {
            return EnumerateEntities(Entities, Records);
        }

        /// <summary>
        /// True when any shape's column points at an existing, visible record. Negative columns,
        /// columns past the list, null slots and hidden records are skipped.
        /// </summary>
        public bool HasVisibleRecords()
        {
            if (Entities == null || Records == null)
            {
                return false;
            }
            foreach (ShapeBase entity in Entities)
            {
                if (entity.Column < 0)
                {
                    continue;
                }
                if (entity.Column < Records.Count)
                {
                    BlockRecord record = Records[entity.Column];
                    if (record == null || record.IsHidden)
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
    /// WriteDocument writes the member name, not the number.
    /// </summary>
    public enum FileFormat
    {
        Unknown = 0,
        Dwg = 1,
        Dgn = 2,
        Dwfx = 3,
        Pdf = 4,
        Dvg = 5,
        DvgZip = 6,
        Dxf = 7
    }
}
