/*
 * Loads drawings of several formats into sheets of layout entities, and writes entities back out
 * as XML. ReadDrawingCore chooses a route from the file extension. Two routes hand the whole load
 * to a project or document parser and return at once. The others get a line-based text stream from
 * an external converter; each record's first token picks a parser that adds entities, layers or
 * settings to the current sheet, and a break record starts a new sheet. After the stream ends,
 * every sheet is rescaled, offset, filtered and measured with CollectEntities. Hatch settings read
 * from the stream supply the clip boundaries that AddPath, AddImage and the stroke helpers clip or
 * union against, and ClipOutline caches a grown copy of those boundaries on the settings object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.IO.Compression;

public class DrawingLoader
{

    /// <summary>
    /// Result of GetFileType; unknown makes ReadDrawingCore throw NotSupportedException before
    /// anything is read.
    /// </summary>
    public enum filetypes
    {
        unknown,
        dwg,
        dgn,
        dwfx,
        pdf,
        dvg,
        dvgz,
        dxf,
    }

    /// <summary>
    /// Clip region and polygon settings used by every path, polygon, image and PDF text outline
    /// that follows the hatch record that set them, until another hatch record or a sheet break
    /// replaces the object.
    /// </summary>
    public sealed class HatchSettings
    {
        /// <summary>
        /// Margin for which cachedBoundaries was last built by ClipOutline; a different margin
        /// forces a rebuild.
        /// </summary>
        public float cachedScale;
        /// <summary>
        /// Clip polygons filled by ParseHatchSettings; while the list is empty, ClipOutline emits
        /// outlines unclipped.
        /// </summary>
        public List<List<Point2D>> boundaries = new List<List<Point2D>>();
        /// <summary>
        /// Boundaries grown by cachedScale; ClipOutline fills this lazily, the first time an
        /// outline reaches that step.
        /// </summary>
        public List<List<Point2D>> cachedBoundaries = new List<List<Point2D>>();
        public int Tolerance = 1;
        /// <summary>
        /// Units and scale records set this to min(8, 5 + (int)log10 of the factor), and the cast
        /// truncates toward zero: 1000 gives 8, 0.01 gives 3 and 0.05 gives 4.
        /// </summary>
        public int Precision = 8;
    }

    /// <summary>
    /// Entities point at a layer by its position in Sheet.Layers through LastIndex, so the list
    /// position must equal Index; ReadDrawingCore pads with nulls to keep that true.
    /// </summary>
    public sealed class LayerInfo
    {
        public int Index;
        public bool IsOff;
        public string LayerName;

        /// <summary>
        /// Record form of the layer: an off layer named "Main Floor" gives "Layer 1,Main_Floor",
        /// with spaces turned to underscores so the name stays one token.
        /// </summary>
        public override string ToString()
        {
            return "Layer " + (this.IsOff ? 1 : 0).ToString() + "," + this.LayerName.Replace(' ', '_');
        }

        /// <summary>
        /// Element and attribute names come from resolved strings; the name passes through
        /// ReplaceText with a quote entity as the replacement, and IsOff is written as the bool's
        /// text.
        /// </summary>
        public XElement ToXml()
        {
            return new XElement(StringResolver.Resolve(539547513)
                , new XAttribute(StringResolver.Resolve(539591293), DrawingLoader.ReplaceText(this.LayerName, "&quot;"))
                , new XAttribute(StringResolver.Resolve(539547501), this.IsOff.ToString())
                );
        }

        /// <summary>
        /// parts[1] is the index, and the integers in parts[2] and parts[3] mark the layer off when
        /// their sum is above zero, so "0" and "1" give IsOff true. The name is the raw line after
        /// the first '#', which keeps the spaces and commas the split removed; with no '#', IndexOf
        /// returns -1 and the whole line becomes the name.
        /// </summary>
        public static LayerInfo Parse(string[] parts, string line)
        {
            var result = new LayerInfo()
            {
                Index = int.Parse(parts[1], Culture.InvariantCulture2),
                IsOff = int.Parse(parts[2], Culture.InvariantCulture2) + int.Parse(parts[3], Culture.InvariantCulture2) > 0,
                LayerName = line.Substring(line.IndexOf("#") + 1),
            };
            return result;
        }
    }

    /// <summary>
    /// One page of a drawing: entities, layers indexed by entity LastIndex, hatch settings, an
    /// optional offset, and bounds that are computed once loading ends.
    /// </summary>
    public sealed class Sheet
    {
        public List<LayoutElement> Entities;
        public bool IsFlagged;
        /// <summary>
        /// Set by an offset record and added, unscaled, to every entity after any scaling.
        /// </summary>
        public Point2D? Offset;
        /// <summary>
        /// Can hold null slots where no layer record arrived; ReadDrawingCore stores an empty list
        /// as null.
        /// </summary>
        public List<LayerInfo> Layers;
        public HatchSettings Settings;
        /// <summary>
        /// Filled by CollectEntities at the end of loading; default until then.
        /// </summary>
        public Bounds Bounds;

        /// <summary>
        /// Starts with empty lists and default hatch settings; Offset and Bounds stay unset.
        /// </summary>
        public Sheet()
        {
            Entities = new List<LayoutElement>();
            Layers = new List<LayerInfo>();
            Settings = new HatchSettings();
        }

        /// <summary>
        /// Stores the given lists by reference and starts with fresh hatch settings.
        /// </summary>
        public Sheet(List<LayoutElement> entities, List<LayerInfo> layers)
        {
            Entities = entities;
            Layers = layers;
            Settings = new HatchSettings();
        }

        public IEnumerable<TextLabel> EnumerateEntities()
        {
            return DrawingLoader.EnumerateNamedEntities(Entities, Layers);
        }

        /// <summary>
        /// True as soon as any entity refers to an existing, non-null layer that is on. Entities
        /// with a negative LastIndex or an index past the list end are skipped, and null lists give
        /// false.
        /// </summary>
        public bool HasValidLayer()
        {
            if (Entities == null || Layers == null)
            {
                return false;
            }
            foreach (var entity in Entities)
            {
                if (entity.LastIndex < 0)
                {
                    continue;
                }
                if (entity.LastIndex < Layers.Count)
                {
                    LayerInfo layer = Layers[entity.LastIndex];
                    if (layer == null || layer.IsOff)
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
    /// Lazy iterator that yields TextLabels whose text is non-empty and whose LastIndex names a
    /// non-null layer that is on; labels with a negative index are never yielded.
    /// </summary>
    public static IEnumerable<TextLabel> EnumerateNamedEntities(List<LayoutElement> entities, List<LayerInfo> layers)
    {
        foreach (LayoutElement entity in entities)
        {
            TextLabel label = entity as TextLabel;
            if (label != null && label.Text != null && label.Text != string.Empty && label.LastIndex >= 0 && layers[label.LastIndex] != null && !layers[label.LastIndex].IsOff)
            {
                yield return label;
            }
        }
    }

    /// <summary>
    /// Picks a unit size so the larger bounds dimension fits in 16777215 steps, the 24-bit maximum.
    /// Sizes up to about 426.13 keep the base of 2.54e-05. A size of 1000 gives scale 1000 /
    /// 16777215 ≈ 5.96e-05, and lineScale, which is scale times √2, ≈ 8.43e-05.
    /// </summary>
    public static void ComputeScale(Bounds bounds, out double scale, out double lineScale)
    {
        scale = 2.54e-05;
        if (scale * 16777215.0 < Math.Max(bounds.Size().X, bounds.Size().Y))
        {
            scale = Math.Max(bounds.Size().X, bounds.Size().Y) / 16777215.0;
        }
        lineScale = Math.Sqrt(2.0) * scale;
    }

    /// <summary>
    /// Measures entities in one of three modes. With emitOnly, each entity only adds its extent
    /// through Emit. With a cache, an EmbeddedFile registers its loaded FreeTypeFace under its
    /// name, and a later TextLabel whose Tag matches gets its shape built from that face, cached on
    /// the label and added to the bounds. Every other entity is Initialize'd. The font table grows
    /// as the loop runs, so a font entry must come before the labels that use it.
    /// </summary>
    public static Bounds CollectEntities(List<LayoutElement> entities, bool skipText, bool emitOnly, CacheStore cache)
    {
        // A new table on every call, so fonts are not shared between calls.
        var fonts = new Dictionary<string, IGeometryReader>();
        var bounds = new Bounds();
        foreach (LayoutElement entity in entities)
        {
            // Exact type test, so subclasses of TextLabel are not skipped.
            if (skipText && entity.GetType() == typeof(TextLabel))
            {
                continue;
            }
            if (emitOnly)
            {
                entity.Emit(bounds);
                continue;
            }
            if (cache != null)
            {
                // Exceptions here are swallowed and the entity falls through to Initialize, so one
                // bad font or shape does not stop the measuring.
                try
                {
                    EmbeddedFile file = entity as EmbeddedFile;
                    if (file != null)
                    {
                        // Results that are not a FreeTypeFace are ignored, and the label then
                        // takes the Initialize path.
                        FreeTypeFace face = cache.LoadFont(file.Data, default(FontFlags)) as FreeTypeFace;
                        if (face != null)
                        {
                            fonts[file.Name] = (IGeometryReader)face;
                        }
                    }
                    else
                    {
                        TextLabel label = entity as TextLabel;
                        IGeometryReader reader;
                        if (label != null && fonts.TryGetValue(label.Tag, out reader))
                        {
                            Bounds shape = label.BuildShape(reader, true, false, true);
                            // The label keeps this shape; TranslateToOrigin clears it after moving
                            // entities.
                            label.SetCache(shape);
                            bounds.Expand(shape);
                            continue;
                        }
                    }
                }
                catch
                {
                }
            }
            // Reached by non-text entities, by labels with no matching font, by EmbeddedFile
            // entries after registration and by every entity when cache is null.
            entity.Initialize(bounds);
        }
        return bounds;
    }

    /// <summary>
    /// Shifts all entities so the lower-left corner of their emitted bounds lands at (0,0): with a
    /// bounds minimum of (12, -3), each entity moves by (-12, 3). ClearCache follows because any
    /// cached shape still holds the old position.
    /// </summary>
    public static void TranslateToOrigin(List<LayoutElement> entities, bool skipText)
    {
        Bounds bounds = CollectEntities(entities, skipText, true, null);
        foreach (LayoutElement entity in entities)
        {
            entity.AddItem(new Point2D(-bounds.Min.X, -bounds.Min.Y));
            entity.ClearCache();
        }
    }

    /// <summary>
    /// Shorthand with convertFlag and pageOption off, and no filter.
    /// </summary>
    public static List<Sheet> ReadDrawing(string path, bool markEndpoints, bool keepScale, bool readBlocks, Dictionary<string, string[]> options)
    {
        return ReadDrawingWithOptions(path, markEndpoints, keepScale, false, readBlocks, options, false, null);
    }

    public static List<Sheet> ReadDrawingWithOptions(string path, bool markEndpoints, bool keepScale, bool convertFlag, bool readBlocks, Dictionary<string, string[]> options, bool pageOption, Func<string, List<LayoutElement>, bool> filter)
    {
        filetypes type;
        int sheetCount;
        // Drops both out values; no cache is passed, and the three PDF tool options are true, true
        // and false.
        return ReadDrawingCore(path, markEndpoints, keepScale, convertFlag, out type, out sheetCount, readBlocks, options, null, true, true, false, pageOption, filter);
    }

    /// <summary>
    /// Entry point for every load. The first sheet exists before reading starts, so both the
    /// early-return branches and the record loop fill it; sheetCount stays 1 unless the text stream
    /// contains break records.
    /// </summary>
    public static List<Sheet> ReadDrawingCore(string path, bool markEndpoints, bool keepScale, bool convertFlag, out filetypes type, out int sheetCount, bool readBlocks, Dictionary<string, string[]> options, CacheStore cache, bool runOption1, bool runOption2, bool runOption3, bool pageOption, Func<string, List<LayoutElement>, bool> filter)
    {
        List<Sheet> sheets = new List<Sheet>();
        Sheet sheet = new Sheet();
        sheets.Add(sheet);
        sheetCount = 1;
        type = GetFileType(path);
        // Factor by which text labels from the converted stream are scaled about their anchor:
        // 0.87 for PDF and 1.225 for dgn, dwg and dxf.
        double textScale = 1.0;
        // Set only by the PDF tool; its directory is where the per-font files are looked up.
        string tempPath = string.Empty;
        StreamReader reader;
        if (type == filetypes.pdf)
        {
            textScale = 0.87;
            reader = ToolRunner.RunAndReadBool(path, out tempPath, runOption1, runOption2, runOption3, 600, 2e+10);
        }
        else if (type == filetypes.dgn)
        {
            textScale = 1.225;
            reader = CadConverter.ConvertWithLayoutOption(path, convertFlag, 1140, 1.5e+10);
        }
        else
        {
            if (type == filetypes.dwfx)
            {
                // The dwfx route needs a cache for fonts, so a BinaryMessageHandler is created
                // when the caller passes none.
                if (cache == null)
                {
                    cache = new BinaryMessageHandler();
                }
                // The project loader fills the sheet directly and receives the filter. Only
                // empty-entity removal and measuring follow; layer index checks, scaling, offset
                // and clipping do not run on this route.
                ProjectLoader2.LoadProject(path, ref sheet, options, cache, filter);
                sheet.Entities = RemoveEmptyEntities(sheet.Entities);
                sheet.Bounds = CollectEntities(sheet.Entities, false, false, cache);
                return sheets;
            }
            if (type == filetypes.dvg || type == filetypes.dvgz)
            {
                // The document parser may change the type out value; the same removal and
                // measuring steps follow as on the dwfx route.
                FileListParser.ParseDocumentText(path, ref sheet, out type, options);
                sheet.Entities = RemoveEmptyEntities(sheet.Entities);
                sheet.Bounds = CollectEntities(sheet.Entities, false, false, cache);
                return sheets;
            }
            if (type == filetypes.dwg || type == filetypes.dxf)
            {
                textScale = 1.225;
                reader = CadConverter.ConvertWithPageOption(path, convertFlag, false, pageOption, false, 1140, 1.5e+10);
            }
            else
            {
                // Any other extension ends the load here.
                throw new NotSupportedException(StringResolver.Resolve(539552915));
            }
        }
        // A converter that returns no stream also ends the load with NotSupportedException.
        if (reader == null)
        {
            throw new NotSupportedException(StringResolver.Resolve(539553014));
        }
        // Both factors come from their records; after the loop, scale falls back to units when it
        // is zero.
        double units = 1.0;
        double scale = 1.0;
        // Until a bounds record arrives, the window is ±1e13, so IsInside accepts nearly
        // everything; limit is used again for the final clip.
        double limit = 1e+13;
        Point2D min = new Point2D(-limit, -limit);
        Point2D max = new Point2D(limit, limit);
        // fonts maps a font id to its sanitized name, images deduplicates image bytes by hash, and
        // endpoints works as a set of points to mark, since every value written is 1.
        var fonts = new Dictionary<int, string>();
        var images = new Dictionary<string, byte[]>();
        var endpoints = new Dictionary<Point2D, int>();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            try
            {
                // Spaces and commas both separate fields, and empty fields are dropped, so "1, 2"
                // and "1 2" parse alike; free text after '#' is taken from the raw line instead.
                string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 1)
                {
                    continue;
                }
                string tag = parts[0];
                if (tag == StringResolver.Resolve(539552970))
                {
                    // Two record kinds report converter errors: the reader is closed and the text
                    // after '#' is raised, and the catch at the bottom of the loop lets both
                    // exception types through.
                    string message = line.Substring(line.IndexOf("#") + 1);
                    reader.Close();
                    throw new NotSupportedException(message);
                }
                else if (tag == StringResolver.Resolve(539552794))
                {
                    string message = line.Substring(line.IndexOf("#") + 1);
                    reader.Close();
                    throw new aqb(message);
                }
                else if (tag == StringResolver.Resolve(539547513))
                {
                    LayerInfo layer = LayerInfo.Parse(parts, line);
                    // Pads with nulls so the layer lands at its own index: a first record with
                    // Index 3 adds four slots and leaves slots 0 to 2 null.
                    while (sheet.Layers.Count <= layer.Index)
                    {
                        sheet.Layers.Add(null);
                    }
                    sheet.Layers[layer.Index] = layer;
                }
                else if (tag == StringResolver.Resolve(539552870))
                {
                    // Only stored here; it is applied to the entities after the loop.
                    sheet.Offset = new Point2D(double.Parse(parts[1], Culture.InvariantCulture2), double.Parse(parts[2], Culture.InvariantCulture2));
                }
                else if (tag == StringResolver.Resolve(539553117))
                {
                    sheet.Entities.Add(Triangle.FromStrings(parts));
                }
                else if (tag == StringResolver.Resolve(539552826))
                {
                    units = double.Parse(parts[1], Culture.InvariantCulture2);
                    // The zero guard keeps log10 away from a zero argument; a units value of 1000
                    // gives min(8, 5 + 3) = 8.
                    if (units != 0.0)
                    {
                        sheet.Settings.Precision = Math.Min(8, 5 + (int)Math.Log10(units));
                    }
                }
                else if (tag == StringResolver.Resolve(539552857))
                {
                    scale = double.Parse(parts[1], Culture.InvariantCulture2);
                    if (scale != 0.0)
                    {
                        sheet.Settings.Precision = Math.Min(8, 5 + (int)Math.Log10(scale));
                    }
                }
                else if (tag == StringResolver.Resolve(539550624))
                {
                    min = new Point2D(double.Parse(parts[1], Culture.InvariantCulture2), double.Parse(parts[2], Culture.InvariantCulture2));
                    max = new Point2D(double.Parse(parts[3], Culture.InvariantCulture2), double.Parse(parts[4], Culture.InvariantCulture2));
                    // Widens the window by 5% of its size on each side. Because max uses the min
                    // that was just widened, the top grows a little more: min (0,0) and max
                    // (100,50) become (-5,-2.5) and (105.25,52.625).
                    min += (min - max) * 0.05;
                    max += (max - min) * 0.05;
                }
                else if (tag == StringResolver.Resolve(539531434))
                {
                    // Lines, and arcs read by AddArc, are kept only when both of their ends are
                    // inside the window.
                    AddLine(parts, sheet.Entities, min, max, markEndpoints, endpoints);
                }
                else if (tag == StringResolver.Resolve(539552774) || tag == StringResolver.Resolve(539553456))
                {
                    // Either tag starts a block, and ReadBlock reads up to a line equal to the
                    // second tag's value. With readBlocks off, only the opening line is skipped,
                    // and the block's inner records are read by this loop as ordinary records.
                    if (readBlocks)
                    {
                        ShapeGroup group = ReadBlock(reader, min, max, markEndpoints, endpoints);
                        if (group != null)
                        {
                            sheet.Entities.Add(group);
                        }
                    }
                }
                else if (tag == StringResolver.Resolve(539552261))
                {
                    AddSegments(parts, line, sheet.Entities);
                }
                else if (tag == StringResolver.Resolve(539552450))
                {
                    AddArc(parts, sheet.Entities, min, max, markEndpoints, endpoints);
                }
                else if (tag == StringResolver.Resolve(539552525))
                {
                    // Only the first record for a given font id is used; later records with the
                    // same id are ignored.
                    string fontName = TextLabel.SanitizeText(line.Substring(line.IndexOf("#") + 1), StringResolver.Resolve(539553507));
                    if (!fonts.ContainsKey(int.Parse(parts[1])))
                    {
                        fonts.Add(int.Parse(parts[1]), fontName);
                        // Fonts from non-PDF sources get an empty data array, and CollectEntities
                        // registers only data that loads as a FreeTypeFace.
                        byte[] data = new byte[0];
                        if (type == filetypes.pdf)
                        {
                            // A PDF font is read from a file in the tool's temporary directory,
                            // named from resolved parts around the font id. The file is deleted
                            // after reading, and a failed delete is ignored.
                            string fontFile = Path.GetDirectoryName(tempPath) + StringResolver.Resolve(539593455) + parts[1] + StringResolver.Resolve(539548874);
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
                        // Adding the font to the entity list puts it ahead of the text records
                        // that name it, which CollectEntities depends on.
                        sheet.Entities.Add(new EmbeddedFile(fontName, data));
                    }
                }
                else if (tag == StringResolver.Resolve(539542440))
                {
                    string fontName = null;
                    // parts[8] holds the font id; an unknown id leaves fontName null.
                    fonts.TryGetValue(int.Parse(parts[8]), out fontName);
                    TextLabel label = TextLabel.FromRecord(parts, line, fontName, type == filetypes.pdf);
                    // Moves the anchor to the origin, scales and moves back, so the label resizes
                    // about its anchor: with factor 1.225, a point 10 units right of the anchor
                    // ends 12.25 units right.
                    if (textScale != 1.0)
                    {
                        Point2D anchor = label.Anchor;
                        label.AddItem(-anchor);
                        label.SetScale(textScale);
                        label.AddItem(anchor);
                    }
                    // For PDF, a nonzero parts[15] gives the label an outline built from the
                    // current hatch boundaries and tolerance.
                    if (type == filetypes.pdf && Convert.ToBoolean(int.Parse(parts[15])))
                    {
                        label.Outline = new TextLabel.PathSet(sheet.Settings.boundaries, sheet.Settings.Tolerance);
                    }
                    // Labels are kept or dropped by their anchor alone.
                    if (IsInside(min, max, label.Anchor))
                    {
                        sheet.Entities.Add(label);
                    }
                }
                else if (tag == StringResolver.Resolve(539552882))
                {
                    // Curved items are kept when any collected point is inside the window.
                    ArcShape arc = ArcShape.Parse(parts);
                    List<Point2D> points = new List<Point2D>();
                    List<int> indices = new List<int>();
                    arc.Collect(ref points, ref indices, null);
                    foreach (Point2D point in points)
                    {
                        if (IsInside(min, max, point))
                        {
                            sheet.Entities.Add(arc);
                            if (markEndpoints)
                            {
                                // The points marked are the first and last collected points, even
                                // when those lie outside the window.
                                endpoints[points[0]] = 1;
                                endpoints[points[points.Count - 1]] = 1;
                            }
                            break;
                        }
                    }
                }
                else if (tag == StringResolver.Resolve(539550596))
                {
                    AddPath(parts, line, sheet.Settings, sheet.Entities);
                }
                else if (tag == StringResolver.Resolve(539552294))
                {
                    CubicBezier curve = CubicBezier.FromArgs(parts);
                    List<Point2D> points = new List<Point2D>();
                    List<int> indices = new List<int>();
                    curve.Collect(ref points, ref indices, null);
                    foreach (Point2D point in points)
                    {
                        if (IsInside(min, max, point))
                        {
                            sheet.Entities.Add(curve);
                            if (markEndpoints)
                            {
                                endpoints[points[0]] = 1;
                                endpoints[points[points.Count - 1]] = 1;
                            }
                            break;
                        }
                    }
                }
                else if (tag == StringResolver.Resolve(539552363))
                {
                    // The dgn flag is passed through to the parser.
                    sheet.Entities.Add(Outline2.Parse(parts, type == filetypes.dgn));
                }
                else if (tag == StringResolver.Resolve(539552838))
                {
                    AddPolygon(parts, line, sheet.Entities);
                }
                else if (tag == StringResolver.Resolve(539550643))
                {
                    AddPolyline(parts, line, sheet.Entities);
                }
                else if (tag == StringResolver.Resolve(539553181))
                {
                    // Replaces the settings object, which also drops any cached grown boundaries;
                    // the paths, polygons and images that follow use the new object.
                    sheet.Settings = ParseHatchSettings(parts);
                }
                else if (tag == StringResolver.Resolve(539552810))
                {
                    AddImage(parts, line, images, sheet.Entities, sheet.Settings);
                }
                else if (tag == StringResolver.Resolve(539550610))
                {
                    // Sheet break: the marked endpoints go to the finished sheet as PointItems and
                    // the set is cleared, then a fresh sheet with no layers and default settings
                    // becomes current. units, scale and the clip window carry over to it.
                    if (markEndpoints)
                    {
                        foreach (KeyValuePair<Point2D, int> endpoint in endpoints)
                        {
                            sheet.Entities.Add(new PointItem(endpoint.Key));
                        }
                        endpoints.Clear();
                    }
                    sheet = new Sheet();
                    sheets.Add(sheet);
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as a bad number or a missing field, drops only the
                // record being read.
                if (ex is NotSupportedException || ex is aqb)
                {
                    throw;
                }
            }
        }
        reader.Close();
        // The last sheet's endpoint markers are added here, as no break record need follow it.
        if (markEndpoints)
        {
            foreach (KeyValuePair<Point2D, int> endpoint in endpoints)
            {
                sheet.Entities.Add(new PointItem(endpoint.Key));
            }
        }
        // A zero scale record falls back to units, and to 0.001 when units is also zero.
        if (scale == 0.0)
        {
            scale = units == 0.0 ? 0.001 : units;
        }
        sheetCount = sheets.Count;
        foreach (Sheet page in sheets)
        {
            foreach (LayoutElement entity in page.Entities)
            {
                // An index past the end of the layer list becomes -1, which the enumeration and
                // HasValidLayer treat as no layer.
                if (entity.LastIndex >= page.Layers.Count)
                {
                    entity.LastIndex = -1;
                }
            }
            // With keepScale, entities stay in file units, and the offset is still added.
            if (scale != 1.0 && !keepScale)
            {
                foreach (LayoutElement entity in page.Entities)
                {
                    entity.SetScale(scale);
                }
            }
            if (page.Offset.HasValue)
            {
                foreach (LayoutElement entity in page.Entities)
                {
                    entity.AddItem(page.Offset.Value);
                }
            }
            // The window is scaled and compared with ±1e13, and only when it goes beyond that does
            // ClipToBounds drop the far-out entities.
            if (min.X * scale < -limit || max.X * scale > limit || min.Y * scale < -limit || max.Y * scale > limit)
            {
                page.Entities = ClipToBounds(page.Entities, limit);
            }
            page.Entities = RemoveEmptyEntities(page.Entities);
            // WriteContent and BuildXml both accept null layers.
            if (page.Layers.Count < 1)
            {
                page.Layers = null;
            }
            // Measured last, after clipping and removal, with the caller's cache; the ReadDrawing
            // paths pass none.
            page.Bounds = CollectEntities(page.Entities, false, false, cache);
        }
        return sheets;
    }

    /// <summary>
    /// Returns a new list, in the same order, without labels of zero or negative height, outlines
    /// with no points, and ArcShapes whose Collect yields no points.
    /// </summary>
    protected static List<LayoutElement> RemoveEmptyEntities(List<LayoutElement> entities)
    {
        if (entities == null)
        {
            return null;
        }
        List<LayoutElement> result = new List<LayoutElement>();
        foreach (LayoutElement entity in entities)
        {
            TextLabel label = entity as TextLabel;
            if (label != null && label.TextHeight <= 0f)
            {
                continue;
            }
            Outline2 outline = entity as Outline2;
            if (outline != null && outline.Points.Count == 0)
            {
                continue;
            }
            ArcShape arc = entity as ArcShape;
            if (arc != null)
            {
                List<Point2D> points = new List<Point2D>();
                List<int> indices = new List<int>();
                arc.Collect(ref points, ref indices, null);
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
    /// Keeps entities whose emitted bounds lie strictly inside ±limit, so an entity that touches
    /// the limit exactly is dropped.
    /// </summary>
    protected static List<LayoutElement> ClipToBounds(List<LayoutElement> entities, double limit)
    {
        if (entities == null)
        {
            return null;
        }
        List<LayoutElement> result = new List<LayoutElement>();
        foreach (LayoutElement entity in entities)
        {
            Bounds bounds = new Bounds();
            entity.Emit(bounds);
            if (bounds.Min.X > -limit && bounds.Min.Y > -limit && bounds.Max.X < limit && bounds.Max.Y < limit)
            {
                result.Add(entity);
            }
        }
        return result;
    }

    /// <summary>
    /// The whole path is lowercased first, so matching ignores case. dvg and dvgz compare against
    /// literal extensions, the other types against resolved strings, and anything else is unknown.
    /// </summary>
    internal static filetypes GetFileType(string path)
    {
        string extension = Path.GetExtension(path.ToLower());
        if (extension == StringResolver.Resolve(539531721))
        {
            return filetypes.dwg;
        }
        if (extension == StringResolver.Resolve(539622815))
        {
            return filetypes.dwfx;
        }
        if (extension == StringResolver.Resolve(539550707))
        {
            return filetypes.dgn;
        }
        if (extension == StringResolver.Resolve(539621166))
        {
            return filetypes.pdf;
        }
        if (extension == ".dvg")
        {
            return filetypes.dvg;
        }
        if (extension == ".dvgz")
        {
            return filetypes.dvgz;
        }
        if (extension == StringResolver.Resolve(539550685))
        {
            return filetypes.dxf;
        }
        return filetypes.unknown;
    }

    /// <summary>
    /// Fills the sheet from an XML element through the document parser, with empty options; the
    /// detected type is discarded.
    /// </summary>
    public static void LoadSheetFromXml(XElement element, ref Sheet sheet, Func<string, bool> filter)
    {
        filetypes type;
        FileListParser.ParseDocument(element, ref sheet, out type, new Dictionary<string, string[]>(), filter);
    }

    /// <summary>
    /// Reads lines until one equals the closing value exactly or the stream ends, and parses only
    /// line and arc records from them. The group takes FirstIndex and LastIndex from its first
    /// item; an empty block returns null.
    /// </summary>
    internal static ShapeGroup ReadBlock(TextReader reader, Point2D min, Point2D max, bool markEndpoints, Dictionary<Point2D, int> endpoints)
    {
        string line = reader.ReadLine();
        List<LayoutElement> items = new List<LayoutElement>();
        while (line != null && line != StringResolver.Resolve(539553456))
        {
            string[] parts = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 1)
            {
                if (parts[0] == StringResolver.Resolve(539531434))
                {
                    AddLine(parts, items, min, max, markEndpoints, endpoints);
                }
                else if (parts[0] == StringResolver.Resolve(539552450))
                {
                    AddArc(parts, items, min, max, markEndpoints, endpoints);
                }
            }
            line = reader.ReadLine();
        }
        if (items.Count > 0)
        {
            return new ShapeGroup(items, items[0].FirstIndex, items[0].LastIndex);
        }
        return null;
    }

    /// <summary>
    /// Marked ends go into the shared set, so a point that two lines share is marked once.
    /// </summary>
    private static void AddLine(string[] parts, List<LayoutElement> entities, Point2D min, Point2D max, bool markEndpoints, Dictionary<Point2D, int> endpoints)
    {
        Segment segment = Segment.Parse(parts);
        if (IsInside(min, max, segment.Start) && IsInside(min, max, segment.End))
        {
            entities.Add(segment);
            if (markEndpoints)
            {
                endpoints[segment.Start] = 1;
                endpoints[segment.End] = 1;
            }
        }
    }

    /// <summary>
    /// Follows the same rule as AddLine, using the arc's nou and nov points as its ends.
    /// </summary>
    private static void AddArc(string[] parts, List<LayoutElement> entities, Point2D min, Point2D max, bool markEndpoints, Dictionary<Point2D, int> endpoints)
    {
        ArcSegment arc = ArcSegment.Parse(parts);
        if (IsInside(min, max, arc.nou) && IsInside(min, max, arc.nov))
        {
            entities.Add(arc);
            if (markEndpoints)
            {
                endpoints[arc.nou] = 1;
                endpoints[arc.nov] = 1;
            }
        }
    }

    /// <summary>
    /// Replaces the outline's points with all polygons concatenated in order, and refills Triangles
    /// with the indices that IndexSorter.dhi returns for those polygons.
    /// </summary>
    private static void SetOutlinePolygons(Outline2 outline, List<List<Point2D>> polygons)
    {
        outline.Points.Clear();
        outline.Triangles.Clear();
        foreach (List<Point2D> polygon in polygons)
        {
            outline.Points.AddRange(polygon);
        }
        foreach (int index in IndexSorter.dhi(polygons, default(FontKind)))
        {
            outline.Triangles.Add(index);
        }
    }

    /// <summary>
    /// parts[2] fills the first two constructor arguments, parts[3] the third and parts[1] the
    /// fourth; parts[4] and parts[5] give ShowEnds and Mode. Each ';' section after the first is a
    /// run of x,y pairs, and edges link points only inside a section: three points then two give
    /// edges (0,1), (1,2) and (3,4).
    /// </summary>
    private static void AddPolyline(string[] parts, string line, List<LayoutElement> entities)
    {
        string[] sections = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        Outline2 outline = new Outline2(int.Parse(parts[2]), int.Parse(parts[2]), double.Parse(parts[3], Culture.InvariantCulture2), int.Parse(parts[1]), null, false, null);
        int start = 0;
        for (int i = 1; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < values.Length; j += 2)
            {
                outline.Points.Add(new Point2D(double.Parse(values[j], Culture.InvariantCulture2), double.Parse(values[j + 1], Culture.InvariantCulture2)));
            }
            for (int k = start; k < outline.Points.Count - 1; k++)
            {
                outline.Edges.Add(k);
                outline.Edges.Add(k + 1);
            }
            start = outline.Points.Count;
        }
        outline.ShowEnds = Convert.ToBoolean(int.Parse(parts[4]));
        outline.Mode = (Outline2.ShapeMode)int.Parse(parts[5]);
        entities.Add(outline);
    }

    /// <summary>
    /// Adaptive subdivision of a cubic Bezier that adds end points only, so the start point must
    /// already be in the outline. distance1 and distance2 are cross products of the chord with the
    /// two control offsets; their sum over p0.cnh(p3) plus 1e-9, which keeps a zero divisor away,
    /// is tested against tolerance. Above it, and below depth 12, the curve is split at t = 0.5 by
    /// repeated midpoints and both halves recurse, so one curve adds at most 4096 points.
    /// </summary>
    private static void FlattenBezier(Point2D p0, Point2D p1, Point2D p2, Point2D p3, Outline2 outline, double tolerance, int depth)
    {
        double length = p0.cnh(p3);
        double distance1 = Math.Abs((p3.X - p0.X) * (p0.Y - p1.Y) - (p0.X - p1.X) * (p3.Y - p0.Y));
        double distance2 = Math.Abs((p3.X - p0.X) * (p0.Y - p2.Y) - (p0.X - p2.X) * (p3.Y - p0.Y));
        if ((distance1 + distance2) / (length + 1e-09) > tolerance && depth < 12)
        {
            Point2D p01 = (p0 + p1) / 2.0;
            Point2D p12 = (p1 + p2) / 2.0;
            Point2D p23 = (p2 + p3) / 2.0;
            Point2D p012 = (p01 + p12) / 2.0;
            Point2D p123 = (p12 + p23) / 2.0;
            Point2D middle = (p012 + p123) / 2.0;
            FlattenBezier(p0, p01, p012, middle, outline, tolerance, depth + 1);
            FlattenBezier(middle, p123, p23, p3, outline, tolerance, depth + 1);
            return;
        }
        outline.Points.Add(p3);
    }

    /// <summary>
    /// Builds outlines from ':'-separated commands, each holding a kind, a start point and more
    /// coordinates: the line kind adds point pairs, and the curve kind adds two control points and
    /// an end, flattened by FlattenBezier. IsClosed here records whether the last command on the
    /// outline was a curve. Every finished outline may be extended at its ends and then goes to
    /// ClipOutline.
    /// </summary>
    private static void AddPath(string[] parts, string line, HatchSettings settings, List<LayoutElement> entities)
    {
        int flags = int.Parse(parts[2]);
        double thickness = double.Parse(parts[3], Culture.InvariantCulture2);
        int firstIndex = int.Parse(parts[1]);
        int endMode = int.Parse(parts[4]);
        string[] commands = line.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        List<Outline2> outlines = new List<Outline2>();
        Outline2 current = new Outline2(flags, flags, thickness, firstIndex, null, false, null);
        foreach (string command in commands.Skip(1))
        {
            string[] values = command.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            string kind = values[0];
            Point2D start = new Point2D(double.Parse(values[1], Culture.InvariantCulture2), double.Parse(values[2], Culture.InvariantCulture2));
            // A switch between line and curve commands starts a new outline even when the points
            // join.
            bool split = (kind == StringResolver.Resolve(539531434) && current.IsClosed) || (kind == StringResolver.Resolve(539550674) && !current.IsClosed);
            bool continues = current.Points.Count > 0 && current.Points[current.Points.Count - 1] == start;
            if (current.Points.Count > 0 && (split || !continues))
            {
                Outline2 previous = current;
                outlines.Add(current);
                current = new Outline2(flags, flags, thickness, firstIndex, null, false, null);
                // When the pieces do not touch, the gap is bridged: after a curve outline, the new
                // outline starts at its last point; after a line outline, that outline is extended
                // to the new start. In both cases continues is cleared, so the start point is
                // added below, which also repeats the shared point when only the kind switched.
                if (!continues)
                {
                    if (previous.IsClosed)
                    {
                        current.Points.Add(previous.Points.Last());
                    }
                    else
                    {
                        previous.Points.Add(start);
                    }
                }
                continues = false;
            }
            if (!continues)
            {
                current.Points.Add(start);
            }
            if (kind == StringResolver.Resolve(539531434))
            {
                current.IsClosed = false;
                for (int i = 3; i < values.Length; i += 2)
                {
                    current.Points.Add(new Point2D(double.Parse(values[i], Culture.InvariantCulture2), double.Parse(values[i + 1], Culture.InvariantCulture2)));
                }
            }
            else if (kind == StringResolver.Resolve(539550674))
            {
                current.IsClosed = true;
                Point2D control1 = new Point2D(double.Parse(values[3], Culture.InvariantCulture2), double.Parse(values[4], Culture.InvariantCulture2));
                Point2D control2 = new Point2D(double.Parse(values[5], Culture.InvariantCulture2), double.Parse(values[6], Culture.InvariantCulture2));
                Point2D end = new Point2D(double.Parse(values[7], Culture.InvariantCulture2), double.Parse(values[8], Culture.InvariantCulture2));
                // Estimates the curve's size as half the chord plus the control polygon, using
                // cni, and gives small curves a coarser tolerance: sizes 2, 7 and 20 give 0.35,
                // 0.2 and 0.1, and 25 or more gives 0.01.
                double length = (start.cni(end) + start.cni(control1) + control1.cni(control2) + control2.cni(end)) / 2.0;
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
                FlattenBezier(start, control1, control2, end, current, tolerance, 0);
            }
        }
        if (current.Points.Count > 0)
        {
            outlines.Add(current);
        }
        foreach (Outline2 outline in outlines)
        {
            // endMode 2 stretches each end outward by half the thickness: with thickness 4 and
            // points (0,0),(10,0), the start moves to (-2,0) and the end to (12,0). The NaN test
            // leaves both ends unchanged when either direction normalized to NaN.
            if (endMode == 2)
            {
                Point2D startDirection = outline.Points[0] - outline.Points[1];
                startDirection.Normalize();
                Point2D endDirection = outline.Points[outline.Points.Count - 1] - outline.Points[outline.Points.Count - 2];
                endDirection.Normalize();
                if (!double.IsNaN(startDirection.X) && !double.IsNaN(endDirection.X))
                {
                    outline.Points[0] += startDirection * outline.Thickness * 0.5;
                    outline.Points[outline.Points.Count - 1] += endDirection * outline.Thickness * 0.5;
                }
            }
            // Of the end modes, only 1 sets ShowEnds here; EmitOutline can still set it for an
            // outline whose ends meet.
            int showEnds = endMode != 1 ? 0 : endMode;
            outline.ShowEnds = Convert.ToBoolean(showEnds);
            ClipOutline(outline, settings, entities);
        }
    }

    /// <summary>
    /// Each ';' section after the first is a run of x,y pairs that becomes separate segments
    /// between consecutive points, so three points give two segments and one point gives none.
    /// parts[1] and parts[2] supply the same two index arguments to every segment.
    /// </summary>
    private static void AddSegments(string[] parts, string line, List<LayoutElement> entities)
    {
        string[] sections = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 1; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < values.Length - 2; j += 2)
            {
                Segment segment = new Segment(new Point2D(double.Parse(values[j], Culture.InvariantCulture2), double.Parse(values[j + 1], Culture.InvariantCulture2)), new Point2D(double.Parse(values[j + 2], Culture.InvariantCulture2), double.Parse(values[j + 3], Culture.InvariantCulture2)), int.Parse(parts[1]), int.Parse(parts[2]), null);
                entities.Add(segment);
            }
        }
    }

    /// <summary>
    /// Every ';' section, the first included, is split into fields whose sixth holds a point count,
    /// with coordinates starting at the eighth field. All rings go into a single outline through
    /// SetOutlinePolygons.
    /// </summary>
    private static void AddPolygon(string[] parts, string line, List<LayoutElement> entities)
    {
        string[] sections = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        Outline2 outline = new Outline2(int.Parse(parts[1]), int.Parse(parts[2]), double.Parse(parts[3], Culture.InvariantCulture2), int.Parse(parts[4]), null, false, null);
        List<List<Point2D>> polygons = new List<List<Point2D>>();
        for (int i = 0; i < sections.Length; i++)
        {
            string[] values = sections[i].Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            int offset = 5;
            int count = int.Parse(values[offset]);
            polygons.Add(new List<Point2D>());
            for (int j = 0; j < count; j++)
            {
                polygons[i].Add(new Point2D(double.Parse(values[offset + 2 + j * 2], Culture.InvariantCulture2), double.Parse(values[offset + 3 + j * 2], Culture.InvariantCulture2)));
            }
        }
        SetOutlinePolygons(outline, polygons);
        entities.Add(outline);
    }

    /// <summary>
    /// parts[1] is the tolerance, and coordinate pairs follow it; a token equal to the resolved
    /// marker opens a new boundary and is skipped. The loop stops once fewer than two tokens
    /// remain, so a trailing lone token is ignored.
    /// </summary>
    private static HatchSettings ParseHatchSettings(string[] parts)
    {
        HatchSettings settings = new HatchSettings();
        settings.Tolerance = int.Parse(parts[1]);
        for (int i = 0; 2 + i + 1 < parts.Length; i += 2)
        {
            if (parts[2 + i] == StringResolver.Resolve(539550661))
            {
                settings.boundaries.Add(new List<Point2D>());
                i++;
            }
            settings.boundaries[settings.boundaries.Count - 1].Add(new Point2D(double.Parse(parts[2 + i], Culture.InvariantCulture2), double.Parse(parts[2 + i + 1], Culture.InvariantCulture2)));
        }
        return settings;
    }

    /// <summary>
    /// A zero-thickness outline becomes separate segments between consecutive points, each keeping
    /// the outline's index values. Otherwise edges are added between consecutive points and the
    /// outline itself is emitted, with ShowEnds set when its first and last points are equal.
    /// </summary>
    private static void EmitOutline(Outline2 outline, List<LayoutElement> entities)
    {
        if (outline.Thickness == 0.0)
        {
            for (int i = 0; i < outline.Points.Count - 1; i++)
            {
                entities.Add(new Segment(outline.Points[i], outline.Points[i + 1], outline.FirstIndex, outline.LastIndex, null));
            }
            return;
        }
        for (int i = 0; i < outline.Points.Count - 1; i++)
        {
            outline.Edges.Add(i);
            outline.Edges.Add(i + 1);
        }
        if (outline.Points[0] == outline.Points[outline.Points.Count - 1])
        {
            outline.ShowEnds = true;
        }
        entities.Add(outline);
    }

    /// <summary>
    /// Turns a thick polyline into a filled ring. Each segment's ends are offset by half the
    /// thickness to a right and a left side, and round caps are added when ShowEnds is set; the
    /// right side, run forward, is then joined with the left side reversed. The ring is unioned
    /// with the hatch boundaries and stored through SetOutlinePolygons.
    /// </summary>
    private static void BuildStroke(Outline2 outline, HatchSettings settings, List<LayoutElement> entities)
    {
        List<Point2D> leftSide = new List<Point2D>();
        List<Point2D> rightSide = new List<Point2D>();
        // Cap resolution grows with the square root of the thickness: thickness 9 gives 12 cap
        // points spaced π/13 apart, and the two side points finish the half circle.
        int arcSteps = (int)(Math.Sqrt(outline.Thickness) * 4.0);
        float arcStep = (float)(Math.PI / (arcSteps + 1));
        outline.Edges.Clear();
        Point2D leftEnd = new Point2D(0.0, 0.0);
        Point2D start = new Point2D(0.0, 0.0);
        Point2D end = new Point2D(0.0, 0.0);
        for (int i = 0; i < outline.Points.Count - 1; i++)
        {
            start = outline.Points[i];
            end = outline.Points[i + 1];
            bool reachedEnd = false;
            // Zero-length segments are skipped by advancing i. An outline of exactly two equal
            // points becomes a dot, or nothing when ShowEnds is off, and when only equal points
            // remain the segment loop ends.
            while (start == end)
            {
                if (outline.Points.Count == 2)
                {
                    if (outline.ShowEnds)
                    {
                        // The dot has 8·√thickness points around the point, so thickness 4 gives
                        // 16 points spaced 22.5° apart; it is unioned with the boundaries.
                        int steps = (int)(Math.Sqrt(outline.Thickness) * 8.0);
                        float step = (float)(2.0 * Math.PI / steps);
                        for (int k = 0; k < steps; k++)
                        {
                            float x = (float)(outline.Points[i].X + outline.Thickness * 0.5 * Math.Cos(k * step));
                            float y = (float)(outline.Points[i].Y + outline.Thickness * 0.5 * Math.Sin(k * step));
                            leftSide.Add(new Point2D(x, y));
                        }
                        PolygonSet dot = new PolygonSet(new List<List<Point2D>> { leftSide });
                        PolygonSet clip = new PolygonSet(settings.boundaries);
                        SetOutlinePolygons(outline, clip.Union(dot, settings.Tolerance, false, settings.Precision).ToNestedPoints());
                        entities.Add(outline);
                    }
                    return;
                }
                i++;
                if (i + 1 > outline.Points.Count - 1)
                {
                    reachedEnd = true;
                    break;
                }
                start = outline.Points[i];
                end = outline.Points[i + 1];
            }
            if (reachedEnd)
            {
                break;
            }
            // offset is half the thickness across the segment, built from the normalized tee of
            // its direction with Y negated; leftStart and rightStart lie on opposite sides of
            // start.
            Point2D offset = Point2D.Normalized((end - start).tee) * outline.Thickness * 0.5;
            offset.Y = -offset.Y;
            Point2D leftStart = start + offset;
            Point2D rightStart = start - offset;
            // Start cap: arc points that begin from the right side's angle are added in decreasing
            // angle order, before the first right-side point.
            if (outline.ShowEnds && i == 0)
            {
                Point2D direction = rightStart - start;
                float angle = (float)Math.Atan2(direction.Y, direction.X);
                for (int k = arcSteps; k > 0; k--)
                {
                    float x = (float)(outline.Points[i].X + outline.Thickness * 0.5 * Math.Cos(angle + k * arcStep));
                    float y = (float)(outline.Points[i].Y + outline.Thickness * 0.5 * Math.Sin(angle + k * arcStep));
                    rightSide.Add(new Point2D(x, y));
                }
            }
            leftEnd = end + offset;
            Point2D rightEnd = end - offset;
            rightSide.Add(rightStart);
            rightSide.Add(rightEnd);
            leftSide.Add(leftStart);
            leftSide.Add(leftEnd);
        }
        // End cap around the last point, beginning from the last left offset; adding it to the
        // right side after every segment joins that side to the reversed left side.
        if (outline.ShowEnds)
        {
            Point2D direction = leftEnd - end;
            float angle = (float)Math.Atan2(direction.Y, direction.X);
            for (int k = arcSteps; k > 0; k--)
            {
                float x = (float)(outline.Points[outline.Points.Count - 1].X + outline.Thickness * 0.5 * Math.Cos(angle + k * arcStep));
                float y = (float)(outline.Points[outline.Points.Count - 1].Y + outline.Thickness * 0.5 * Math.Sin(angle + k * arcStep));
                rightSide.Add(new Point2D(x, y));
            }
        }
        // Reversing the left side makes the ring run down one side and back along the other.
        for (int k = leftSide.Count - 1; k > -1; k--)
        {
            rightSide.Add(leftSide[k]);
        }
        PolygonSet stroke = new PolygonSet(new List<List<Point2D>> { rightSide });
        PolygonSet boundary = new PolygonSet(settings.boundaries);
        SetOutlinePolygons(outline, boundary.Union(stroke, settings.Tolerance, false, settings.Precision).ToNestedPoints());
        entities.Add(outline);
    }

    /// <summary>
    /// Decides how an outline meets the hatch boundaries, reading ClassifyOutline as -1, 1 or 0.
    /// Against the plain boundaries, -1 drops a zero-thickness outline and 1 emits the outline
    /// whole. Otherwise the outline is classified again against boundaries grown by half the
    /// thickness plus 0.001: -1 drops it, 1 emits it, and 0 either strokes it or splits it by
    /// union.
    /// </summary>
    private static void ClipOutline(Outline2 outline, HatchSettings settings, List<LayoutElement> entities)
    {
        if (settings.boundaries.Count > 0)
        {
            int state = GeometryUtils.ClassifyOutline(outline.Points, settings.boundaries, settings.Tolerance);
            if (state == -1 && outline.Thickness == 0.0)
            {
                return;
            }
            if (state == 1)
            {
                EmitOutline(outline, entities);
                return;
            }
            // Thickness 4 gives a margin of 2.001, zero thickness gives 0.001, and the float value
            // is what gets compared with cachedScale.
            float margin = (float)(outline.Thickness == 0.0 ? 0.001 : outline.Thickness / 2.0 + 0.001);
            // Rebuilt only when the cache is empty or the margin changes, so consecutive outlines
            // of equal thickness share one offset result.
            if (settings.cachedBoundaries.Count == 0 || margin != settings.cachedScale)
            {
                settings.cachedScale = margin;
                PolygonSet boundary = new PolygonSet(settings.boundaries);
                settings.cachedBoundaries = boundary.Offset(margin, settings.Precision, aba.Miter, bjm.ClosedPolygon).ToNestedPoints();
            }
            int innerState = GeometryUtils.ClassifyOutline(outline.Points, settings.cachedBoundaries, settings.Tolerance);
            if (innerState == -1)
            {
                return;
            }
            if (innerState == 1)
            {
                EmitOutline(outline, entities);
                return;
            }
            // Thick outlines that straddle the edge are stroked at once rather than split.
            if (outline.Thickness > 5.0 && innerState == 0)
            {
                BuildStroke(outline, settings, entities);
                return;
            }
            if (innerState == 0)
            {
                PolygonSet path = new PolygonSet(outline.Points);
                PolygonSet clip = new PolygonSet(settings.boundaries);
                // Pieces come from Union with its boolean argument set; each piece becomes its own
                // outline through EmitOutline, and when there are no pieces the outline is stroked
                // instead.
                List<List<Point2D>> pieces = clip.Union(path, settings.Tolerance, true, settings.Precision).ToNestedPoints();
                if (pieces.Count == 0)
                {
                    BuildStroke(outline, settings, entities);
                    return;
                }
                for (int i = 0; i < pieces.Count; i++)
                {
                    Outline2 piece = new Outline2(outline.FirstIndex, outline.Flags, outline.Thickness, outline.LastIndex, null, false, null);
                    piece.Points = pieces[i];
                    EmitOutline(piece, entities);
                }
            }
        }
        else
        {
            EmitOutline(outline, entities);
        }
    }

    /// <summary>
    /// The image path is the text after '#', and a missing file adds nothing. Outline2.Parse gives
    /// the image corners; the control points are then either read from the record or, when
    /// boundaries exist, computed after clipping.
    /// </summary>
    private static void AddImage(string[] parts, string line, Dictionary<string, byte[]> imageCache, List<LayoutElement> entities, HatchSettings settings)
    {
        List<List<Point2D>> boundaries = settings.boundaries;
        string fileName = line.Substring(line.IndexOf("#") + 1);
        if (File.Exists(fileName))
        {
            Outline2 image = Outline2.Parse(parts, false);
            int pointCount = int.Parse(parts[5]);
            int extraCount = int.Parse(parts[6]);
            // Index of the first control coordinate, past the counts, the point pairs and the
            // extra fields: 4 points and no extras give 16.
            int first = 7 + pointCount * 2 + extraCount + 1;
            if (boundaries.Count > 0)
            {
                // Points[3], Points[2] and Points[0] fix the image frame. uAxis and vAxis are the
                // rows of the inverse of the matrix whose columns are u and v, so a point maps to
                // (s, t) with origin at (0,0), corner at (1,0) and the other point at (0,1). With
                // origin (0,0), corner (10,0) and other (0,5), the determinant is 50 and (5, 2.5)
                // maps to (0.5, 0.5).
                Point2D origin = image.Points[3];
                Point2D corner = image.Points[2];
                Point2D other = image.Points[0];
                Point2D u = corner - origin;
                Point2D v = other - origin;
                Point2D uPerpendicular = new Point2D(v.Y, -v.X);
                Point2D vPerpendicular = new Point2D(-u.Y, u.X);
                double inverse = 1.0 / (u.X * v.Y - v.X * u.Y);
                Point2D uAxis = uPerpendicular * inverse;
                Point2D vAxis = vPerpendicular * inverse;
                PolygonSet shape = new PolygonSet(new List<List<Point2D>>() { image.Points });
                PolygonSet clip = new PolygonSet(boundaries);
                // The image polygon is replaced by its union with the boundaries at tolerance 0,
                // and an empty result drops the image.
                SetOutlinePolygons(image, clip.Union(shape, 0, false, settings.Precision).ToNestedPoints());
                if (image.Points.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < image.Points.Count; i++)
                {
                    // One control point per clipped point, holding that point's frame coordinates.
                    double s = uAxis.X * (image.Points[i] - origin).X + uAxis.Y * (image.Points[i] - origin).Y;
                    double t = vAxis.X * (image.Points[i] - origin).X + vAxis.Y * (image.Points[i] - origin).Y;
                    image.ControlPoints.Add(new Point2D(s, t));
                }
            }
            else
            {
                for (int i = 0; i < pointCount * 2; i += 2)
                {
                    image.ControlPoints.Add(new Point2D(double.Parse(parts[first + i], Culture.InvariantCulture2), double.Parse(parts[first + i + 1], Culture.InvariantCulture2)));
                }
            }
            // Identical image bytes are stored once: their MD5 hash in Base64 keys the cache, and
            // a later equal image reuses the first array.
            byte[] data = File.ReadAllBytes(fileName);
            string hash = HashUtil.GetMd5Base64(data);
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
    }

    /// <summary>
    /// Turns pairs of hex digits into bytes, so "0aff" gives 0x0A and 0xFF; with an odd length, the
    /// final Substring throws.
    /// </summary>
    public static byte[] HexToBytes(string hex)
    {
        return Enumerable.Range(0, hex.Length)
                         .Where(x => x % 2 == 0)
                         .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                         .ToArray();
    }

    /// <summary>
    /// All four edges count as inside, so points on the window border are kept.
    /// </summary>
    private static bool IsInside(Point2D min, Point2D max, Point2D point)
    {
        return point.X >= min.X && point.Y >= min.Y && point.X <= max.X && point.Y <= max.Y;
    }

    /// <summary>
    /// UTF-8 without a byte order mark, no XML declaration, and indentation on; the indent and
    /// newline text come from resolved strings, and Replace turns newlines in content into that
    /// text.
    /// </summary>
    public static XmlWriterSettings CreateWriterSettings()
    {
        return new XmlWriterSettings()
        {
            Indent = true,
            IndentChars = StringResolver.Resolve(539550537),
            OmitXmlDeclaration = true,
            Encoding = new UTF8Encoding(false),
            NewLineChars = StringResolver.Resolve(539593483),
            NewLineHandling = NewLineHandling.Replace
        };
    }

    /// <summary>
    /// A name ending in .dvgz, in any case, produces a zip holding one entry named after the file
    /// with .dvg; other names get plain XML. The writer is disposed first, so its output reaches
    /// the entry before the archive closes.
    /// </summary>
    public static void SaveFile(System.Collections.Generic.List<LayoutElement> picture, System.Collections.Generic.List<LayerInfo> layers, filetypes type, string fileName)
    {
        XmlWriterSettings setting = CreateWriterSettings();
        if (Path.GetExtension(fileName).ToLower() == ".dvgz")
        {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
            using (Stream firstFile = archive.CreateEntry(Path.GetFileNameWithoutExtension(fileName) + ".dvg", CompressionLevel.Optimal).Open())
            using (XmlWriter writer = XmlWriter.Create(firstFile, setting))
            {
                WriteContent(writer, picture, layers, type);
            }
        }
        else
        {
            using (XmlWriter writer = XmlWriter.Create(fileName, setting))
            {
                WriteContent(writer, picture, layers, type);
            }
        }
    }

    /// <summary>
    /// Bounds come from an emit-only CollectEntities pass. A raw prefix is written before the root
    /// "g" element, which carries xml:space, min and max as "x,y", and the file type's name.
    /// </summary>
    public static void WriteContent(XmlWriter writer, System.Collections.Generic.List<LayoutElement> picture, System.Collections.Generic.List<LayerInfo> layers, filetypes type)
    {
        Bounds size = CollectEntities(picture, false, true, null);
        writer.WriteRaw(StringResolver.Resolve(539604032));
        writer.WriteStartElement("g");
        writer.WriteAttributeString("xml", "space", null, "preserve");
        writer.WriteAttributeString("min", size.Min.X.ToString(Culture.InvariantCulture2) + "," + size.Min.Y.ToString(Culture.InvariantCulture2));
        writer.WriteAttributeString("max", size.Max.X.ToString(Culture.InvariantCulture2) + "," + size.Max.Y.ToString(Culture.InvariantCulture2));
        writer.WriteAttributeString("type", type.ToString());
        // Layers are written in list order, and null slots become off, unnamed placeholders so
        // positions still match entity LastIndex; entities follow at precision 5.
        foreach (LayerInfo layer in layers ?? new List<LayerInfo>())
        {
            (layer ?? new LayerInfo { LayerName = string.Empty, IsOff = true }).ToXml().WriteTo(writer);
        }
        foreach (LayoutElement member in picture)
        {
            member.ToXml(true, 5).WriteTo(writer);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
    }

    /// <summary>
    /// In-memory form of WriteContent without the raw prefix or the type attribute, with numbers
    /// written to precision decimals; a null entity list gives a bare root.
    /// </summary>
    public static XElement BuildXml(System.Collections.Generic.List<LayoutElement> picture, System.Collections.Generic.List<LayerInfo> layers, int precision)
    {
        var rootItem = new XElement("g", new XAttribute(XNamespace.Xml + "space", "preserve"));
        if (picture == null)
        {
            return rootItem;
        }

        // "0." followed by precision zeros writes that many decimals, with no grouping separators.
        string format = "0." + new string('0', precision);
        Bounds size = CollectEntities(picture, false, true, null);
        rootItem.Add(new XAttribute("min", size.Min.X.ToString(format, Culture.InvariantCulture2) + "," + size.Min.Y.ToString(format, Culture.InvariantCulture2)));
        rootItem.Add(new XAttribute("max", size.Max.X.ToString(format, Culture.InvariantCulture2) + "," + size.Max.Y.ToString(format, Culture.InvariantCulture2)));
        foreach (LayerInfo layer in layers ?? new List<LayerInfo>())
        {
            rootItem.Add((layer ?? new LayerInfo { LayerName = string.Empty, IsOff = true }).ToXml());
        }
        foreach (LayoutElement member in picture)
        {
            rootItem.Add(member.ToXml(true, precision));
        }
        return rootItem;
    }

    /// <summary>
    /// ConvertFileScaled with a scale factor of 1.
    /// </summary>
    public static void ConvertFile(string filepath, string svgname, bool storesource, bool drawframe, bool transparent)
    {
        ConvertFileScaled(filepath, svgname, storesource, drawframe, 1.0, transparent);
    }

    public static void ConvertFileScaled(string filepath, string svgname, bool storesource, bool drawframe, double drawitemscale, bool transparent)
    {
        // Only the first sheet is converted; storesource goes to keepScale, drawframe to
        // convertFlag and transparent to readBlocks.
        var drawing = ReadDrawingWithOptions(filepath, false, storesource, drawframe, transparent, null, false, null)[0];
        foreach (var drawitem in drawing.Entities)
        {
            drawitem.SetScale(drawitemscale);
        }
        // The XML is built at 6 decimals from the scaled entities, then the Replace calls run in
        // order on the whole text, so each later pair also sees text an earlier pair produced.
        var rootstr = BuildXml(drawing.Entities, drawing.Layers, 6).ToString()
                        .Replace(StringResolver.Resolve(539550349), StringResolver.Resolve(539550340))
                        .Replace(StringResolver.Resolve(539550454), StringResolver.Resolve(539550445))
                        .Replace(StringResolver.Resolve(539550431), StringResolver.Resolve(539550422))
                        .Replace(StringResolver.Resolve(539550408), StringResolver.Resolve(539550400))
                        .Replace(StringResolver.Resolve(539550259), StringResolver.Resolve(539550250))
                        .Replace(StringResolver.Resolve(539550236), StringResolver.Resolve(539550228))
                        .Replace(StringResolver.Resolve(539550215), StringResolver.Resolve(539550334));
        System.IO.File.WriteAllText(svgname, rootstr);
    }

    /// <summary>
    /// Runs the same read, scale, build and replace steps as ConvertFileScaled.
    /// </summary>
    public static void ConvertFileWithLayers(string filepath, string svgname, bool storesource, bool drawframe, double drawitemscale, bool transparent, bool withLayers)
    {
        var drawing = ReadDrawingWithOptions(filepath, false, storesource, drawframe, transparent, null, false, null)[0];
        foreach (var drawitem in drawing.Entities)
        {
            drawitem.SetScale(drawitemscale);
        }
        var rootstr = BuildXml(drawing.Entities, drawing.Layers, 6).ToString()
                        .Replace(StringResolver.Resolve(539550349), StringResolver.Resolve(539550340))
                        .Replace(StringResolver.Resolve(539550454), StringResolver.Resolve(539550445))
                        .Replace(StringResolver.Resolve(539550431), StringResolver.Resolve(539550422))
                        .Replace(StringResolver.Resolve(539550408), StringResolver.Resolve(539550400))
                        .Replace(StringResolver.Resolve(539550259), StringResolver.Resolve(539550250))
                        .Replace(StringResolver.Resolve(539550236), StringResolver.Resolve(539550228))
                        .Replace(StringResolver.Resolve(539550215), StringResolver.Resolve(539550334));
        System.IO.File.WriteAllText(svgname, rootstr);
    }

    /// <summary>
    /// Replaces every match of a resolved regex pattern; LayerInfo.ToXml calls it with a quote
    /// entity as the replacement.
    /// </summary>
    public static string ReplaceText(string text, string replacement)
    {
        return Regex.Replace(text, StringResolver.Resolve(539550320), replacement);
    }

}
