/*
 * Reads layered drawing exports into PathEntry lists and reshapes them into tagged areas with
 * holes. ReadEntries has ConverterProcess export a layer as text and builds entries from its
 * lines: a start point, tags, closed strokes and optional open curves. LoadAll and LoadMergedPaths
 * chain the helpers in a fixed order: split entries to one path each, attach inner rings as holes,
 * group by nesting or assign areas to labelled entries by start point, subtract cutters, and tag
 * entries with their layer. The helpers change the passed lists in place and share point lists
 * between entries rather than copying them. WriteEntries stores the result as XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

internal sealed class PathFile
{
    /// <summary>
    /// Adds a tag under one fixed key, with the given value, to each entry that has no tag with
    /// that key yet; entries that already have one keep their value. Callers pass a layer name as
    /// the value.
    /// </summary>
    private static void AddMissingTag(List<PathEntry> entries, string value)
    {
        foreach (PathEntry entry in entries)
        {
            bool found = false;
            foreach (PathTag tag in entry.GetTags())
            {
                if (tag.Key == StringTable.kjf(1874175136))
                {
                    found = true;
                }
            }

            if (!found)
            {
                entry.GetTags().Add(new PathTag(StringTable.kjf(1874175136), value));
            }
        }
    }

    /// <summary>
    /// Gives each entry that has a start point the first still-unassigned region containing that
    /// point, appending the region's rings to the entry's strokes. A region contains the point when
    /// every counter-clockwise ring contains it and every other ring does not; a region with no
    /// rings never matches. With keepUnassigned, leftover regions become new entries with no tags
    /// and no start point.
    /// </summary>
    private static void AssignRegions(List<PathEntry> entries, List<PathEntry> regions, bool keepUnassigned)
    {
        foreach (PathEntry entry in entries)
        {
            if (!entry.Start.HasValue)
            {
                continue;
            }

            PathEntry match = null;
            foreach (PathEntry region in regions)
            {
                bool inside = region.GetStrokes().Count > 0;
                foreach (List<Vector2> ring in region.GetStrokes())
                {
                    bool counterClockwise = Geometry2D.IsPolygonCounterClockwise(ring);
                    bool hit = Geometry2D.IsPointInPolygonByRayCasting(entry.Start.Value, ring);
                    // Example: a counter-clockwise outer ring with a clockwise hole; a point in
                    // the hole hits both rings, and the hole's hit turns inside to false.
                    inside = inside && (counterClockwise ? hit : !hit);
                }

                if (inside)
                {
                    match = region;
                    entry.GetStrokes().AddRange(region.GetStrokes());
                    break;
                }
            }

            if (match != null)
            {
                // Removing the match takes the region out of later searches, so each region goes
                // to one entry at most; it is done after the inner loop so the list is not changed
                // while enumerated.
                regions.Remove(match);
            }
        }

        if (keepUnassigned)
        {
            foreach (PathEntry region in regions)
            {
                PathEntry copy = new PathEntry();
                copy.GetStrokes().AddRange(region.GetStrokes());
                copy.GetCurves().AddRange(region.GetCurves());
                entries.Add(copy);
            }
        }
    }

    /// <summary>
    /// True when every point lies in the polygon by ray casting; an empty point list gives true.
    /// </summary>
    private static bool ContainsAll(List<Vector2> polygon, List<Vector2> points)
    {
        foreach (Vector2 point in points)
        {
            if (!Geometry2D.IsPointInPolygonByRayCasting(point, polygon))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Splits single-path entries into outer areas and holes by containment of their first strokes.
    /// Pass one takes entries not inside any other as outers; pass two, over the rest only, also
    /// takes entries lying inside another remaining entry, so an island within a hole becomes an
    /// outer of its own. The leftovers are merged as holes by MergeInnerRings; entries with no
    /// strokes stay among them and are skipped there, so they drop out of the result.
    /// </summary>
    private static List<PathEntry> GroupByNesting(List<PathEntry> entries, bool keepUnmatched)
    {
        List<PathEntry> outers = new List<PathEntry>();
        foreach (PathEntry entry in entries)
        {
            if (entry.GetStrokes().Count == 0)
            {
                continue;
            }

            if (entry.GetStrokes()[0].Count != 0)
            {
                bool contained = false;
                foreach (PathEntry other in entries)
                {
                    // Only the other entry's first stroke is tested and every point must lie
                    // inside it, so an entry that only partly overlaps is not contained.
                    if (other.GetStrokes().Count != 0 && other.GetStrokes()[0].Count != 0 && entry != other && ContainsAll(other.GetStrokes()[0], entry.GetStrokes()[0]))
                    {
                        contained = true;
                        break;
                    }
                }

                if (!contained)
                {
                    outers.Add(entry);
                }
            }
        }

        // Removing the top-level entries makes pass two compare only the inner ones. Example: A
        // holds B, which holds C; pass one takes A, pass two takes C because it lies in B, and B
        // is left to become a hole.
        entries.RemoveAll(item => outers.Contains(item));
        foreach (PathEntry entry in entries)
        {
            if (entry.GetStrokes().Count != 0 && entry.GetStrokes()[0].Count != 0)
            {
                foreach (PathEntry other in entries)
                {
                    if (other.GetStrokes().Count != 0 && other.GetStrokes()[0].Count != 0 && entry != other && ContainsAll(other.GetStrokes()[0], entry.GetStrokes()[0]))
                    {
                        // An entry inside another is added once, for its first container.
                        outers.Add(entry);
                        break;
                    }
                }
            }
        }

        entries.RemoveAll(item => outers.Contains(item));
        MergeInnerRings(outers, entries, keepUnmatched);
        return outers;
    }

    /// <summary>
    /// Attaches the rings of source entries as holes to targets. Sources are first reduced to one
    /// per distinct first stroke, two counting as equal when their bounding-box centers and areas
    /// match exactly. Each ring of a kept source goes, reversed, to the first target with a stroke
    /// containing the ring's first point; with keepUnmatched a ring with no container becomes a new
    /// target of its own, also reversed, and otherwise it is dropped.
    /// </summary>
    private static void MergeInnerRings(List<PathEntry> targets, List<PathEntry> sources, bool keepUnmatched)
    {
        List<PathEntry> unique = new List<PathEntry>();
        foreach (PathEntry source in sources)
        {
            if (source.GetStrokes().Count == 0)
            {
                continue;
            }

            bool duplicate = false;
            if (source.GetStrokes().Count == 0)
            {
                continue;
            }
            foreach (PathEntry existing in unique)
            {
                Polygon sourcePolygon = new Polygon(source.GetStrokes()[0]);
                Polygon existingPolygon = new Polygon(existing.GetStrokes()[0]);
                if (sourcePolygon.GetBounds().Center() == existingPolygon.GetBounds().Center() && sourcePolygon.GetArea() == existingPolygon.GetArea())
                {
                    duplicate = true;
                }
            }

            if (!duplicate)
            {
                unique.Add(source);
            }
        }

        foreach (PathEntry entry in unique)
        {
            foreach (List<Vector2> ring in entry.GetStrokes())
            {
                if (ring.Count > 0)
                {
                    bool added = false;
                    foreach (PathEntry target in targets)
                    {
                        foreach (List<Vector2> outline in target.GetStrokes())
                        {
                            // Only the ring's first point is tested, so a ring that crosses the
                            // outline is still added to this target.
                            if (Geometry2D.IsPointInPolygonByRayCasting(ring[0], outline))
                            {
                                // The reversal is done in place on the source's own list, which is
                                // the same list then stored in the target.
                                ring.Reverse();
                                target.GetStrokes().Add(ring);
                                added = true;
                                break;
                            }
                        }

                        if (added)
                        {
                            break;
                        }
                    }

                    if (!added && keepUnmatched)
                    {
                        ring.Reverse();
                        PathEntry single = new PathEntry();
                        single.GetStrokes().Add(ring);
                        // Targets added here are tried as containers for the rings handled after
                        // this one.
                        targets.Add(single);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns one new entry per stroke and per curve, each with the source's tags copied into its
    /// own list; Start is not carried over, and the point lists are shared with the source. An
    /// entry with no paths gives nothing.
    /// </summary>
    private static List<PathEntry> SplitByPath(List<PathEntry> entries)
    {
        List<PathEntry> result = new List<PathEntry>();
        foreach (PathEntry entry in entries)
        {
            foreach (List<Vector2> stroke in entry.GetStrokes())
            {
                PathEntry single = new PathEntry();
                single.GetTags().AddRange(entry.GetTags());
                single.GetStrokes().Add(stroke);
                result.Add(single);
            }

            foreach (List<Vector2> curve in entry.GetCurves())
            {
                PathEntry single = new PathEntry();
                single.GetTags().AddRange(entry.GetTags());
                single.GetCurves().Add(curve);
                result.Add(single);
            }
        }

        return result;
    }

    private static BoundingBox GetBounds(List<Vector2> points)
    {
        BoundingBox bounds = new BoundingBox();
        foreach (Vector2 point in points)
        {
            bounds.Expand(point);
        }

        return bounds;
    }

    /// <summary>
    /// Replaces each entry's strokes with what remains after subtracting, one after another, every
    /// stroke of every cutter. With no cutters the entries are left unchanged.
    /// </summary>
    private static void CutRegions(List<PathEntry> entries, List<PathEntry> cutters)
    {
        if (cutters.Count == 0)
        {
            return;
        }

        foreach (PathEntry entry in entries)
        {
            // A separate list is needed because the entry's own list is cleared below; when no
            // cutter has strokes, Subtract never runs and this copy is what gets put back.
            List<List<Vector2>> remaining = new List<List<Vector2>>(entry.GetStrokes());
            foreach (PathEntry cutter in cutters)
            {
                foreach (List<Vector2> cut in cutter.GetStrokes())
                {
                    remaining = Subtract(remaining, cut);
                }
            }

            entry.GetStrokes().RemoveAll(stroke => true);
            entry.GetStrokes().AddRange(remaining);
        }
    }

    /// <summary>
    /// Axis-aligned boxes overlap when, on both axes, twice the center distance is less than the
    /// summed sizes. Example: X centers 0 and 3 with widths 2 and 4 give 6 &lt; 6, false, so boxes
    /// that only touch do not overlap.
    /// </summary>
    private static bool BoundsOverlap(BoundingBox first, BoundingBox second)
    {
        if (!(Math.Abs(first.Center().X - second.Center().X) * 2d < first.Size().X + second.Size().X))
        {
            return false;
        }

        return Math.Abs(first.Center().Y - second.Center().Y) * 2d < first.Size().Y + second.Size().Y;
    }

    /// <summary>
    /// Rings whose box misses the cutter's box are kept unchanged without a polygon operation; an
    /// overlapping ring is replaced by every ring of the PolygonSet Difference result, which may be
    /// none or several.
    /// </summary>
    private static List<List<Vector2>> Subtract(List<List<Vector2>> rings, List<Vector2> cutter)
    {
        List<List<Vector2>> result = new List<List<Vector2>>();
        BoundingBox cutterBounds = GetBounds(cutter);
        foreach (List<Vector2> ring in rings)
        {
            if (BoundsOverlap(GetBounds(ring), cutterBounds))
            {
                PolygonSet ringSet = new PolygonSet(ring);
                PolygonSet cutterSet = new PolygonSet(cutter);
                PolygonSet difference = cutterSet.Difference(ringSet, 0, false, 8);
                for (int i = 0; i < difference.RingCount(); i++)
                {
                    result.Add(difference.ExtractRing(i).GetVertices());
                }
            }
            else
            {
                result.Add(ring);
            }
        }

        return result;
    }

    /// <summary>
    /// Builds labelled areas from several layers of one file. Label entries supply start points and
    /// tags; region paths, after inner rings are merged into them as holes, go to the label whose
    /// start point they contain, and holes must be merged first so they travel with their region.
    /// The cut layer then subtracts from the assigned areas, and the extra layer is split, grouped
    /// by nesting and appended. A null cut or extra layer skips that step; keepUnmatched keeps open
    /// paths, unmatched holes and unassigned regions.
    /// </summary>
    public static List<PathEntry> LoadAll(string filePath, string extraLayer, string regionLayer, string labelLayer, string innerLayer, string cutLayer, bool keepUnmatched)
    {
        List<PathEntry> entries = ReadEntries(filePath, labelLayer, false, keepUnmatched, false);
        // Only entries present now get this tag; the entries AssignRegions adds for unassigned
        // regions stay untagged.
        AddMissingTag(entries, labelLayer);
        List<PathEntry> regions = SplitByPath(ReadEntries(filePath, regionLayer, !keepUnmatched, keepUnmatched, false));
        List<PathEntry> inner = ReadEntries(filePath, innerLayer, true, false, false);
        MergeInnerRings(regions, inner, keepUnmatched);
        AssignRegions(entries, regions, keepUnmatched);
        if (cutLayer != null)
        {
            List<PathEntry> cutters = ReadEntries(filePath, cutLayer, false, keepUnmatched, false);
            CutRegions(entries, cutters);
        }

        if (extraLayer != null)
        {
            List<PathEntry> extra = SplitByPath(ReadEntries(filePath, extraLayer, !keepUnmatched, keepUnmatched, false));
            // Split paths carry no start point, so extra paths are grouped by containment instead
            // of being assigned to labels.
            extra = GroupByNesting(extra, false);
            AddMissingTag(extra, extraLayer);
            entries.AddRange(extra);
        }

        return entries;
    }

    /// <summary>
    /// Reads two layer groups, each a main layer plus an optional extra layer, and turns each into
    /// outers with holes through GroupByNesting. Each group is tagged with its main layer name
    /// before the lists are joined, first group first. exportDetail reaches only the reads of the
    /// first group.
    /// </summary>
    public static List<PathEntry> LoadMergedPaths(string filePath, string firstLayer, string secondLayer, bool exportDetail, string firstExtraLayer, string secondExtraLayer)
    {
        List<PathEntry> first = SplitByPath(ReadEntries(filePath, firstLayer, true, false, exportDetail));
        if (!string.IsNullOrEmpty(firstExtraLayer))
        {
            first.AddRange(SplitByPath(ReadEntries(filePath, firstExtraLayer, true, false, exportDetail)));
        }

        first = GroupByNesting(first, false);
        AddMissingTag(first, firstLayer);
        List<PathEntry> second = SplitByPath(ReadEntries(filePath, secondLayer, true, false, false));
        if (!string.IsNullOrEmpty(secondExtraLayer))
        {
            second.AddRange(SplitByPath(ReadEntries(filePath, secondExtraLayer, true, false, false)));
        }

        second = GroupByNesting(second, false);
        AddMissingTag(second, secondLayer);
        first.AddRange(second);
        return first;
    }

    /// <summary>
    /// Reads the file with no layer name given, keeping closed strokes only, without splitting or
    /// grouping.
    /// </summary>
    public static List<PathEntry> LoadFile(string filePath)
    {
        return ReadEntries(filePath, null, true, false, false);
    }

    /// <summary>
    /// Returns null when the file does not exist. Otherwise each exported line is split on spaces
    /// and commas, and its first token selects the action: two keywords set the unit scale and the
    /// scale, one starts a new entry, one reads a block of shapes into a path of the current entry,
    /// and one adds a tag to it. Lines apply in order, so a coordinate uses whatever scale was read
    /// before it.
    /// </summary>
    public static List<PathEntry> ReadEntries(string filePath, string layer, bool exportFlag, bool includeOpenPaths, bool exportDetail)
    {
        if (!File.Exists(filePath))
        {
            return null;
        }

        List<PathEntry> entries = new List<PathEntry>();
        Cultures.SetInvariantThreadCulture();
        // Only the first slot is filled here; the loop skips empty slots.
        StreamReader[] readers = new StreamReader[50];
        readers[0] = ConverterProcess.ExportFileToPath(filePath, layer, exportFlag, exportDetail, 1200, 2e+10);
        double unitScale = 1d;
        double scale = 1d;
        PathEntry current = null;
        // One cache is shared by every block read from this file.
        Dictionary<Vector2, int> blockCache = new Dictionary<Vector2, int>();
        for (int i = 0; i < 50; i++)
        {
            if (readers[i] == null)
            {
                continue;
            }

            try
            {
                string line;
                while ((line = readers[i].ReadLine()) != null)
                {
                    string[] parts = line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 1)
                    {
                        continue;
                    }

                    string keyword = parts[0];
                    if (keyword == StringTable.kjf(1874175856))
                    {
                        unitScale = double.Parse(parts[1], Cultures.Numbers);
                    }
                    else if (keyword == StringTable.kjf(1874175695))
                    {
                        scale = double.Parse(parts[1], Cultures.Numbers);
                        // A zero scale falls back to the last unit scale read, or to 0.001 when
                        // that is zero as well; a unit scale read afterwards does not change it.
                        if (scale == 0d)
                        {
                            scale = unitScale == 0d ? 0.001 : unitScale;
                        }
                    }
                    else if (keyword == StringTable.kjf(1874171896))
                    {
                        current = new PathEntry();
                        entries.Add(current);
                        // Without two coordinates the entry has no start point, and AssignRegions
                        // passes it over.
                        if (parts.Length > 2)
                        {
                            current.Start = new Vector2(double.Parse(parts[1], Cultures.Numbers) * scale, double.Parse(parts[2], Cultures.Numbers) * scale);
                        }
                    }
                    else if (keyword == StringTable.kjf(1874175804))
                    {
                        ElementGroup group = DrawingIo.ReadInsertBlock(readers[i], new Vector2(double.MinValue, double.MinValue), new Vector2(double.MaxValue, double.MaxValue), false, blockCache);
                        if (group == null)
                        {
                            // A block that yields no group adds nothing to the current entry.
                            continue;
                        }

                        List<ShapeBase> ordered = new List<ShapeBase>();
                        List<ShapeBase> rest = new List<ShapeBase>();
                        // Rotates the shapes to start at the first LineSegment while keeping their
                        // cyclic order: [Arc1, Arc2, Line, Arc3] becomes [Line, Arc3, Arc1, Arc2].
                        // With no LineSegment the order stays as read.
                        foreach (ShapeBase shape in group.Children)
                        {
                            if (shape is LineSegment || ordered.Count > 0)
                            {
                                ordered.Add(shape);
                            }
                            else
                            {
                                rest.Add(shape);
                            }
                        }

                        if (rest.Count() > 0)
                        {
                            ordered.AddRange(rest);
                        }

                        List<Vector2> segmentPoints = new List<Vector2>();
                        List<Vector2> path = new List<Vector2>();
                        foreach (ShapeBase shape in ordered)
                        {
                            List<int> indices = new List<int>();
                            shape.WriteNumber(scale);
                            // The first shape that tessellates to two or more points is taken as
                            // it comes; a shape with fewer is skipped and the next one is treated
                            // as first.
                            if (segmentPoints.Count == 0)
                            {
                                segmentPoints = new List<Vector2>();
                                shape.Tessellate(ref segmentPoints, ref indices, null);
                                if (segmentPoints.Count < 2)
                                {
                                    segmentPoints.Clear();
                                }
                                else
                                {
                                    // Only points at even indices go into the path.
                                    for (int k = 0; k < segmentPoints.Count; k += 2)
                                    {
                                        path.Add(segmentPoints[k]);
                                    }
                                }
                            }
                            else
                            {
                                List<Vector2> previous = segmentPoints;
                                segmentPoints = new List<Vector2>();
                                shape.Tessellate(ref segmentPoints, ref indices, null);
                                if (segmentPoints.Count < 2)
                                {
                                    // A shape with fewer than two points is skipped, and the next
                                    // shape is still chained to the last usable one.
                                    segmentPoints = previous;
                                }
                                else
                                {
                                    Vector2 previousEnd = previous[previous.Count - 1];
                                    Vector2 first = segmentPoints[0];
                                    Vector2 last = segmentPoints[segmentPoints.Count - 1];
                                    // A shape is flipped when its last point is nearer than its
                                    // first to the previous shape's end, so the shapes join end to
                                    // start. Example: previous end (0,0), first (5,0), last
                                    // (0,0.01): 5 > 0.01, so it is reversed.
                                    if (previousEnd.DistanceTo(first) > previousEnd.DistanceTo(last))
                                    {
                                        segmentPoints.Reverse();
                                    }

                                    for (int k = 0; k < segmentPoints.Count; k += 2)
                                    {
                                        path.Add(segmentPoints[k]);
                                    }
                                }
                            }
                        }

                        // A path is empty when no shape yielded at least two points; it is skipped.
                        if (path.Count == 0)
                        {
                            continue;
                        }
                        List<Vector2> cleaned = new List<Vector2>();
                        Vector2 previousPoint = path[0];
                        cleaned.Add(previousPoint);
                        // Drops points within 1e-6 of the raw point before them; previousPoint
                        // moves on even when a point is dropped, so each step is compared only
                        // with its neighbour, not with the last kept point.
                        for (int k = 1; k < path.Count; k++)
                        {
                            Vector2 point = path[k];
                            if (point.DistanceTo(previousPoint) > 1e-06)
                            {
                                cleaned.Add(point);
                            }

                            previousPoint = point;
                        }

                        path = cleaned;
                        // Closure compares the last tessellated point, not the last path point,
                        // with the path's start; more than 0.05 apart counts as open.
                        Vector2 endPoint = segmentPoints[segmentPoints.Count - 1];
                        bool open = endPoint.DistanceTo(path[0]) > 0.05;
                        // A path reduced to one point gets the last tessellated point appended and
                        // is treated as open, so it can only become a curve.
                        if (path.Count < 2)
                        {
                            path.Add(segmentPoints[segmentPoints.Count - 1]);
                            open = true;
                        }

                        // Closed paths of three or more points become strokes; everything else,
                        // closed two-point paths included, is kept as a curve only when
                        // includeOpenPaths is set.
                        if (path.Count > 2 && !open)
                        {
                            current.GetStrokes().Add(path);
                        }
                        else if (includeOpenPaths && path.Count > 0)
                        {
                            current.GetCurves().Add(path);
                        }

                        // The list is already stored by reference, so this reversal also makes the
                        // stored stroke or curve counter-clockwise.
                        if (!Geometry2D.IsPolygonCounterClockwise(path))
                        {
                            path.Reverse();
                        }
                    }
                    else if (keyword == StringTable.kjf(1874175054))
                    {
                        // Tag lines before the first entry line are ignored. The key is the second
                        // token; with fewer than three tokens the value is empty.
                        if (current != null)
                        {
                            string value = string.Empty;
                            if (parts.Count() > 2)
                            {
                                // The value is the line from the third token on, so values with
                                // spaces are kept whole.
                                value = line.Substring(line.IndexOf(parts[2], line.IndexOf(parts[1], line.IndexOf(parts[0]) + parts[0].Length) + parts[1].Length));
                            }

                            current.GetTags().Add(new PathTag(parts[1], value));
                        }
                    }
                }
            }
            finally
            {
                // Each reader is closed even when parsing throws, and the exception still leaves
                // the method.
                readers[i].Close();
            }
        }

        return entries;
    }

    /// <summary>
    /// Writes entries as XML: one element per entry carrying its start point as a single attribute
    /// joining X and Y, then one element per tag with key and value attributes and one per stroke
    /// holding an element per point. Curves are not written. Numbers use Cultures.Numbers, as
    /// ReadEntries does when parsing.
    /// </summary>
    public static void WriteEntries(List<PathEntry> entries, string path)
    {
        XmlWriter writer = XmlWriter.Create(path);
        writer.WriteStartDocument();
        writer.WriteStartElement(StringTable.kjf(1874096085));
        foreach (PathEntry entry in entries)
        {
            writer.WriteStartElement(StringTable.kjf(1874171896));
            if (entry.Start.HasValue)
            {
                Vector2 start = entry.Start.Value;
                writer.WriteAttributeString(StringTable.kjf(1874175102), start.X.ToString(Cultures.Numbers) + StringTable.kjf(1874120500) + start.Y.ToString(Cultures.Numbers));
            }

            foreach (PathTag tag in entry.GetTags())
            {
                writer.WriteStartElement(StringTable.kjf(1874175054));
                writer.WriteAttributeString(StringTable.kjf(1874175089), tag.Key);
                writer.WriteAttributeString(StringTable.kjf(1874119364), tag.Value);
                writer.WriteEndElement();
            }

            foreach (List<Vector2> stroke in entry.GetStrokes())
            {
                writer.WriteStartElement(StringTable.kjf(1874177388));
                foreach (Vector2 point in stroke)
                {
                    writer.WriteStartElement(StringTable.kjf(1874187152));
                    writer.WriteAttributeString(StringTable.kjf(1874116868), point.X.ToString(Cultures.Numbers));
                    writer.WriteAttributeString(StringTable.kjf(1874175945), point.Y.ToString(Cultures.Numbers));
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Close();
    }

    /// <summary>
    /// Key and value attached to an entry; SplitByPath copies references to these objects, so
    /// changing one tag changes it in every split entry.
    /// </summary>
    public sealed class PathTag
    {
        public string Key;
        public string Value;

        public PathTag(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    /// <summary>
    /// One drawn item: an optional start point used to pick its region, tags, closed strokes and
    /// open curves. The getters return the live lists, which the PathFile helpers change in place.
    /// </summary>
    public sealed class PathEntry
    {
        public Vector2? Start;
        private List<PathTag> tags = new List<PathTag>();
        private List<List<Vector2>> strokes = new List<List<Vector2>>();
        private List<List<Vector2>> curves = new List<List<Vector2>>();

        public PathEntry()
        {
        }

        public List<PathTag> GetTags()
        {
            return tags;
        }

        public List<List<Vector2>> GetStrokes()
        {
            return strokes;
        }

        public List<List<Vector2>> GetCurves()
        {
            return curves;
        }
    }
}
