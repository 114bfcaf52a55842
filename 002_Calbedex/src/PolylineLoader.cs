/*
 * Turns a drawing exported as line-based text into Trace objects and can write them back out as
 * XML. ParsePaths is the single reader: it walks command lines, starting a Trace on one command,
 * adding scaled, chained, clockwise outlines on another and attaching key/value labels on a third.
 * The public loaders call ParsePaths once per layer and then combine layers: SplitSegments gives
 * each outline its own Trace, NestPolygons and MergeHoles turn contained outlines into reversed
 * holes of an outer Trace, AttachByAnchor moves outlines into the Trace whose anchor they enclose,
 * and CutOverlaps clips traces against a cutting layer. These helpers edit the lists they are
 * given in place, so the order of calls in LoadDrawing matters. SaveDocument writes anchors,
 * labels and closed segments as XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Reads traced areas, their labels and outlines from an exported drawing.
/// </summary>
internal sealed class PolylineLoader
{
    /// <summary>
    /// Gives every trace a label under the resolved key, valued with the layer name, unless a label
    /// with that key already exists; an existing value is kept, so a label parsed from the file
    /// wins over the layer name.
    /// </summary>
    private static void EnsureLabel(List<PolylineLoader.Trace> traces, string layerName)
    {
        foreach (PolylineLoader.Trace trace in traces)
        {
            bool hasLabel = false;
            foreach (PolylineLoader.PathLabel label in trace.GetLabels())
            {
                if (label.Key == StringResolver.ResolveString(-1736909693))
                {
                    hasLabel = true;
                }
            }
            if (!hasLabel)
            {
                trace.GetLabels().Add(new PolylineLoader.PathLabel(StringResolver.ResolveString(-1736909693), layerName));
            }
        }
    }

    /// <summary>
    /// Moves closed outlines from candidates into the trace whose anchor they enclose. Traces
    /// without an anchor are skipped, and a candidate with no segments never matches because inside
    /// then starts false.
    /// </summary>
    private static void AttachByAnchor(List<PolylineLoader.Trace> traces, List<PolylineLoader.Trace> candidates, bool addUnmatched)
    {
        foreach (PolylineLoader.Trace trace in traces)
        {
            if (!trace.Anchor.HasValue)
            {
                continue;
            }
            PolylineLoader.Trace match = null;
            foreach (PolylineLoader.Trace candidate in candidates)
            {
                bool inside = candidate.GetSegments().Count > 0;
                foreach (List<Point2D2> segment in candidate.GetSegments())
                {
                    // For a match the anchor must lie inside each clockwise segment and outside
                    // each other one; since ParsePaths stores closed outlines clockwise and
                    // MergeHoles reverses holes, this reads as inside the boundary but not in a
                    // hole.
                    bool clockwise = GeometryHelper.IsClockwise(segment);
                    bool contains = GeometryHelper.IsPointInside(trace.Anchor.Value, segment);
                    inside = inside && (clockwise ? contains : !contains);
                }
                if (inside)
                {
                    match = candidate;
                    // Only closed segments are copied; the first matching candidate wins.
                    trace.GetSegments().AddRange(candidate.GetSegments());
                    break;
                }
            }
            if (match != null)
            {
                // Removing after the inner loop, not during it, avoids changing candidates while
                // it is enumerated; each outline goes to at most one trace.
                candidates.Remove(match);
            }
        }
        // Leftover candidates become new anchorless traces carrying both closed and open segments;
        // their labels are not copied.
        if (addUnmatched)
        {
            foreach (PolylineLoader.Trace candidate in candidates)
            {
                PolylineLoader.Trace trace = new PolylineLoader.Trace();
                trace.GetSegments().AddRange(candidate.GetSegments());
                trace.GetOpenSegments().AddRange(candidate.GetOpenSegments());
                traces.Add(trace);
            }
        }
    }

    /// <summary>
    /// True when every point lies inside polygon by IsPointInside; an empty points list gives true.
    /// </summary>
    private static bool ContainsAll(List<Point2D2> polygon, List<Point2D2> points)
    {
        foreach (Point2D2 point in points)
        {
            if (!GeometryHelper.IsPointInside(point, polygon))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sorts single-outline traces by nesting of their first segments. Example: A holds B, B holds
    /// C. The first pass keeps A, as it lies in no other; among B and C the second pass keeps C,
    /// which lies in B; B is left over and merged as a hole into the first result containing its
    /// first point, which is A since A was added first.
    /// </summary>
    private static List<PolylineLoader.Trace> NestPolygons(List<PolylineLoader.Trace> traces, bool addUnmatched)
    {
        List<PolylineLoader.Trace> results = new List<PolylineLoader.Trace>();
        foreach (PolylineLoader.Trace trace in traces)
        {
            // Traces without closed segments stay in traces and reach MergeHoles as hole
            // candidates.
            if (trace.GetSegments().Count == 0)
            {
                continue;
            }
            if (trace.GetSegments()[0].Count != 0)
            {
                bool contained = false;
                foreach (PolylineLoader.Trace other in traces)
                {
                    // The trace != other check keeps a trace from counting as contained in itself.
                    if (other.GetSegments().Count != 0 && other.GetSegments()[0].Count != 0 && trace != other && ContainsAll(other.GetSegments()[0], trace.GetSegments()[0]))
                    {
                        contained = true;
                        break;
                    }
                }
                if (!contained)
                {
                    results.Add(trace);
                }
            }
        }
        // Results are removed only after the pass, so the containment tests above still saw every
        // trace.
        traces.RemoveAll(t => results.Contains(t));
        foreach (PolylineLoader.Trace trace in traces)
        {
            if (trace.GetSegments().Count != 0 && trace.GetSegments()[0].Count != 0)
            {
                foreach (PolylineLoader.Trace other in traces)
                {
                    if (other.GetSegments().Count != 0 && other.GetSegments()[0].Count != 0 && trace != other && ContainsAll(other.GetSegments()[0], trace.GetSegments()[0]))
                    {
                        results.Add(trace);
                    }
                }
            }
        }
        traces.RemoveAll(t => results.Contains(t));
        // What remains is treated as holes; addUnmatched decides whether a hole with no container
        // becomes a trace of its own.
        MergeHoles(results, traces, addUnmatched);
        return results;
    }

    /// <summary>
    /// Attaches hole outlines to target traces. Holes are first deduplicated: two match when their
    /// first segments' bounding-box centers and SegmentKey lengths are exactly equal, and only the
    /// first seen is kept.
    /// </summary>
    private static void MergeHoles(List<PolylineLoader.Trace> targets, List<PolylineLoader.Trace> holes, bool addUnmatched)
    {
        List<PolylineLoader.Trace> unique = new List<PolylineLoader.Trace>();
        foreach (PolylineLoader.Trace hole in holes)
        {
            if (hole.GetSegments().Count == 0)
            {
                continue;
            }
            bool duplicate = false;
            foreach (PolylineLoader.Trace existing in unique)
            {
                // Every entry of unique has a first segment, because segment-less holes are
                // skipped before being added.
                SegmentKey key = new SegmentKey(hole.GetSegments()[0]);
                SegmentKey otherKey = new SegmentKey(existing.GetSegments()[0]);
                if (key.GetBounds().GetCenter() == otherKey.GetBounds().GetCenter() && key.GetLength() == otherKey.GetLength())
                {
                    duplicate = true;
                }
            }
            if (!duplicate)
            {
                unique.Add(hole);
            }
        }
        foreach (PolylineLoader.Trace hole in unique)
        {
            foreach (List<Point2D2> segment in hole.GetSegments())
            {
                if (segment.Count > 0)
                {
                    bool attached = false;
                    foreach (PolylineLoader.Trace target in targets)
                    {
                        foreach (List<Point2D2> targetSegment in target.GetSegments())
                        {
                            // A hole goes to the first target with any segment containing the
                            // hole's first point; only that point is tested, not the whole
                            // outline.
                            if (GeometryHelper.IsPointInside(segment[0], targetSegment))
                            {
                                // Reverse flips the list in place, giving the hole the winding
                                // opposite to the clockwise outer outlines, which AttachByAnchor
                                // relies on; the list object is shared with the hole trace.
                                segment.Reverse();
                                target.GetSegments().Add(segment);
                                attached = true;
                                break;
                            }
                        }
                        if (attached)
                        {
                            break;
                        }
                    }
                    // Without addUnmatched an unattached hole is dropped.
                    if (!attached)
                    {
                        if (addUnmatched)
                        {
                            segment.Reverse();
                            PolylineLoader.Trace trace = new PolylineLoader.Trace();
                            trace.GetSegments().Add(segment);
                            targets.Add(trace);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives each closed and each open segment its own trace, so three closed and one open segment
    /// yield four traces. Labels are the same PathLabel objects, anchors are not carried over, and
    /// a trace with no segments yields nothing.
    /// </summary>
    private static List<PolylineLoader.Trace> SplitSegments(List<PolylineLoader.Trace> traces)
    {
        List<PolylineLoader.Trace> results = new List<PolylineLoader.Trace>();
        foreach (PolylineLoader.Trace trace in traces)
        {
            foreach (List<Point2D2> segment in trace.GetSegments())
            {
                PolylineLoader.Trace single = new PolylineLoader.Trace();
                single.GetLabels().AddRange(trace.GetLabels());
                single.GetSegments().Add(segment);
                results.Add(single);
            }
            foreach (List<Point2D2> segment in trace.GetOpenSegments())
            {
                PolylineLoader.Trace single = new PolylineLoader.Trace();
                single.GetLabels().AddRange(trace.GetLabels());
                single.GetOpenSegments().Add(segment);
                results.Add(single);
            }
        }
        return results;
    }

    /// <summary>
    /// Grows a BoundingBox3 point by point for the overlap pre-check in Clip.
    /// </summary>
    private static BoundingBox3 GetBounds(List<Point2D2> points)
    {
        BoundingBox3 bounds = new BoundingBox3();
        foreach (Point2D2 point in points)
        {
            bounds.Add(point);
        }
        return bounds;
    }

    /// <summary>
    /// Runs every trace's closed segments through Clip for each closed segment of every cutter in
    /// turn, so each Clip works on the previous output. Open segments of traces and cutters are
    /// left alone.
    /// </summary>
    private static void CutOverlaps(List<PolylineLoader.Trace> traces, List<PolylineLoader.Trace> cutters)
    {
        if (cutters.Count == 0)
        {
            return;
        }
        foreach (PolylineLoader.Trace trace in traces)
        {
            // A separate working list lets the trace's own list be cleared and refilled at the
            // end.
            List<List<Point2D2>> clipped = new List<List<Point2D2>>(trace.GetSegments());
            foreach (PolylineLoader.Trace cutter in cutters)
            {
                foreach (List<Point2D2> segment in cutter.GetSegments())
                {
                    clipped = Clip(clipped, segment);
                }
            }
            trace.GetSegments().RemoveAll(segment => true);
            trace.GetSegments().AddRange(clipped);
        }
    }

    /// <summary>
    /// Axis-aligned box overlap with strict comparison on both axes: centers 0 and 3 with widths 2
    /// and 4 give 3*2=6, not less than 2+4=6, so boxes that only touch do not overlap.
    /// </summary>
    private static bool Overlaps(BoundingBox3 first, BoundingBox3 second)
    {
        if (!(Math.Abs(first.GetCenter().X - second.GetCenter().X) * 2d < first.GetSize().X + second.GetSize().X))
        {
            return false;
        }
        return Math.Abs(first.GetCenter().Y - second.GetCenter().Y) * 2d < first.GetSize().Y + second.GetSize().Y;
    }

    /// <summary>
    /// A path whose bounds overlap the cutter is replaced by every path PathIndex.Combine returns
    /// for the cutter and that path, so it may become zero or several paths; other paths pass
    /// through untouched without a Combine call.
    /// </summary>
    private static List<List<Point2D2>> Clip(List<List<Point2D2>> paths, List<Point2D2> cutter)
    {
        List<List<Point2D2>> results = new List<List<Point2D2>>();
        BoundingBox3 cutterBounds = GetBounds(cutter);
        foreach (List<Point2D2> path in paths)
        {
            if (Overlaps(GetBounds(path), cutterBounds))
            {
                PathIndex pathIndex = new PathIndex(path);
                PathIndex cutterIndex = new PathIndex(cutter);
                PathIndex combined = cutterIndex.Combine(pathIndex, 0, false, 8);
                for (int i = 0; i < combined.GetCount(); i++)
                {
                    results.Add(combined.GetItem(i).GetPoints());
                }
            }
            else
            {
                results.Add(path);
            }
        }
        return results;
    }

    /// <summary>
    /// Traces come from traceLayer and get its name as a label. Outline-layer segments are split
    /// one per trace and receive holes before AttachByAnchor hands them to anchored traces, so
    /// holes travel with their outline. keepOpen keeps open outlines and, in MergeHoles and
    /// AttachByAnchor, keeps unmatched holes and outlines as traces of their own.
    /// </summary>
    public static List<PolylineLoader.Trace> LoadDrawing(string filePath, string looseLayer, string outlineLayer, string traceLayer, string holeLayer, string cutLayer, bool keepOpen)
    {
        List<PolylineLoader.Trace> traces = ParsePaths(filePath, traceLayer, false, keepOpen, false);
        EnsureLabel(traces, traceLayer);
        List<PolylineLoader.Trace> outlines = SplitSegments(ParsePaths(filePath, outlineLayer, !keepOpen, keepOpen, false));
        List<PolylineLoader.Trace> holes = ParsePaths(filePath, holeLayer, true, false, false);
        MergeHoles(outlines, holes, keepOpen);
        AttachByAnchor(traces, outlines, keepOpen);
        // A null cutLayer or looseLayer skips that step.
        if (cutLayer != null)
        {
            List<PolylineLoader.Trace> cutters = ParsePaths(filePath, cutLayer, false, keepOpen, false);
            CutOverlaps(traces, cutters);
        }
        if (looseLayer != null)
        {
            List<PolylineLoader.Trace> loose = SplitSegments(ParsePaths(filePath, looseLayer, !keepOpen, keepOpen, false));
            // Loose outlines are nested with addUnmatched false, so holes without a container are
            // dropped, then labelled with the loose layer name and appended.
            loose = NestPolygons(loose, false);
            EnsureLabel(loose, looseLayer);
            traces.AddRange(loose);
        }
        return traces;
    }

    /// <summary>
    /// Loads two layer groups as closed outlines only, each optionally widened by an extra layer
    /// skipped when null or empty. Each group is split, nested and labelled on its own, so holes of
    /// one group never attach to the other; the result lists the first group, then the second.
    /// extended reaches the reader only for the first group.
    /// </summary>
    public static List<PolylineLoader.Trace> LoadPair(string filePath, string firstLayer, string secondLayer, bool extended, string firstExtraLayer, string secondExtraLayer)
    {
        List<PolylineLoader.Trace> first = SplitSegments(ParsePaths(filePath, firstLayer, true, false, extended));
        if (!string.IsNullOrEmpty(firstExtraLayer))
        {
            first.AddRange(SplitSegments(ParsePaths(filePath, firstExtraLayer, true, false, extended)));
        }
        first = NestPolygons(first, false);
        EnsureLabel(first, firstLayer);
        List<PolylineLoader.Trace> second = SplitSegments(ParsePaths(filePath, secondLayer, true, false, false));
        if (!string.IsNullOrEmpty(secondExtraLayer))
        {
            second.AddRange(SplitSegments(ParsePaths(filePath, secondExtraLayer, true, false, false)));
        }
        second = NestPolygons(second, false);
        EnsureLabel(second, secondLayer);
        first.AddRange(second);
        return first;
    }

    /// <summary>
    /// Reads with layer null and filter on, without splitting, nesting or labelling.
    /// </summary>
    public static List<PolylineLoader.Trace> LoadAll(string filePath)
    {
        return ParsePaths(filePath, null, true, false, false);
    }

    /// <summary>
    /// Returns null when the file does not exist. Otherwise reads the text that
    /// FileOpener.OpenReader supplies line by line, splits each line on spaces and commas and
    /// dispatches on the first token; traces come back in the order their start commands appear.
    /// </summary>
    public static List<PolylineLoader.Trace> ParsePaths(string filePath, string layer, bool filter, bool keepOpen, bool extended)
    {
        if (!File.Exists(filePath))
        {
            return null;
        }
        List<PolylineLoader.Trace> traces = new List<PolylineLoader.Trace>();
        NumberFormat.Initialize();
        // Only slot 0 is filled here; the loop skips null slots.
        StreamReader[] readers = new StreamReader[50];
        readers[0] = FileOpener.OpenReader(filePath, layer, filter, extended, 1200, 2e+10);
        // baseScale is the fallback for a later zero scale; scale multiplies anchor coordinates
        // and, through ApplyScale, element points read after it.
        double baseScale = 1d;
        double scale = 1d;
        PolylineLoader.Trace current = null;
        Dictionary<Point2D2, int> pointIndex = new Dictionary<Point2D2, int>();
        for (int r = 0; r < 50; r++)
        {
            if (readers[r] == null)
            {
                continue;
            }
            try
            {
                string line;
                while ((line = readers[r].ReadLine()) != null)
                {
                    string[] tokens = line.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokens.Length < 1)
                    {
                        continue;
                    }
                    string command = tokens[0];
                    if (command == StringResolver.ResolveString(-1736908804))
                    {
                        baseScale = double.Parse(tokens[1], NumberFormat.Invariant);
                    }
                    else if (command == StringResolver.ResolveString(-1736909027))
                    {
                        scale = double.Parse(tokens[1], NumberFormat.Invariant);
                        if (scale == 0d)
                        {
                            // A zero scale falls back to baseScale, or to 0.001 when that is zero
                            // too, so coordinates are never multiplied by zero.
                            scale = baseScale == 0d ? 0.001 : baseScale;
                        }
                    }
                    else if (command == StringResolver.ResolveString(-1736907247))
                    {
                        // Each start command opens a trace that collects the following segment and
                        // label lines; with fewer than three tokens Anchor stays null.
                        current = new PolylineLoader.Trace();
                        traces.Add(current);
                        if (tokens.Length > 2)
                        {
                            current.Anchor = new Point2D2(double.Parse(tokens[1], NumberFormat.Invariant) * scale, double.Parse(tokens[2], NumberFormat.Invariant) * scale);
                        }
                    }
                    else if (command == StringResolver.ResolveString(-1736909016))
                    {
                        // The open reader is handed over with an unbounded window from MinValue to
                        // MaxValue, and pointIndex is shared across calls.
                        GroupElement group = DrawingLoader.ReadTextEntities(readers[r], new Point2D2(double.MinValue, double.MinValue), new Point2D2(double.MaxValue, double.MaxValue), false, pointIndex);
                        if (group == null)
                        {
                            continue;
                        }
                        // Elements before the first LineElement move to the end while the rest
                        // keep order: [a, b, Line, c] becomes [Line, c, a, b].
                        List<Element2> ordered = new List<Element2>();
                        List<Element2> leading = new List<Element2>();
                        foreach (Element2 element in group.Elements)
                        {
                            if (element is LineElement || ordered.Count > 0)
                            {
                                ordered.Add(element);
                            }
                            else
                            {
                                leading.Add(element);
                            }
                        }
                        if (leading.Count > 0)
                        {
                            ordered.AddRange(leading);
                        }
                        List<Point2D2> points = new List<Point2D2>();
                        List<Point2D2> outline = new List<Point2D2>();
                        foreach (Element2 element in ordered)
                        {
                            List<int> indices = new List<int>();
                            element.ApplyScale(scale);
                            // The first element with at least two collected points starts the
                            // chain; later elements with fewer are skipped and the previous point
                            // list is kept for the direction check.
                            if (points.Count == 0)
                            {
                                points = new List<Point2D2>();
                                element.CollectPoints(ref points, ref indices, null);
                                if (points.Count < 2)
                                {
                                    points.Clear();
                                }
                                else
                                {
                                    // Only points at even indices go into the outline; five
                                    // collected points add indices 0, 2 and 4.
                                    for (int i = 0; i < points.Count; i += 2)
                                    {
                                        outline.Add(points[i]);
                                    }
                                }
                            }
                            else
                            {
                                List<Point2D2> previous = points;
                                points = new List<Point2D2>();
                                element.CollectPoints(ref points, ref indices, null);
                                if (points.Count < 2)
                                {
                                    points = previous;
                                }
                                else
                                {
                                    Point2D2 last = previous[previous.Count - 1];
                                    Point2D2 first = points[0];
                                    Point2D2 end = points[points.Count - 1];
                                    // Each element is turned to continue the previous one: if the
                                    // chain ends at (0,0) and new points run from (5,0) to (0,1),
                                    // the distances are 5 and 1, so the new points are reversed.
                                    if (last.DistanceTo(first) > last.DistanceTo(end))
                                    {
                                        points.Reverse();
                                    }
                                    for (int i = 0; i < points.Count; i += 2)
                                    {
                                        outline.Add(points[i]);
                                    }
                                }
                            }
                        }
                        // Drops a point within 1e-6 of the raw point before it; the comparison is
                        // to the previous raw point, not the last one kept.
                        List<Point2D2> filtered = new List<Point2D2>();
                        Point2D2 previousPoint = outline[0];
                        filtered.Add(previousPoint);
                        for (int i = 1; i < outline.Count; i++)
                        {
                            Point2D2 point = outline[i];
                            if (point.DistanceTo(previousPoint) > 1e-06)
                            {
                                filtered.Add(point);
                            }
                            previousPoint = point;
                        }
                        outline = filtered;
                        Point2D2 lastPoint = points[points.Count - 1];
                        // The outline is closed when the last collected point lies within 0.05 of
                        // its first point; with fewer than two points left, the last point is
                        // appended and it counts as open.
                        bool isOpen = lastPoint.DistanceTo(outline[0]) > 0.05;
                        if (outline.Count < 2)
                        {
                            outline.Add(points[points.Count - 1]);
                            isOpen = true;
                        }
                        // Only closed outlines of at least three points become segments; others
                        // are kept as open segments when keepOpen is set and otherwise discarded.
                        if (outline.Count > 2 && !isOpen)
                        {
                            current.GetSegments().Add(outline);
                        }
                        else if (keepOpen && outline.Count > 0)
                        {
                            current.GetOpenSegments().Add(outline);
                        }
                        // The reversal runs after storing, but the stored entry is the same list
                        // object, so stored closed outlines end up clockwise.
                        if (!GeometryHelper.IsClockwise(outline))
                        {
                            outline.Reverse();
                        }
                    }
                    else if (command == StringResolver.ResolveString(-1736909587))
                    {
                        // Label lines before any start command are ignored.
                        if (current != null)
                        {
                            string text = string.Empty;
                            if (tokens.Length > 2)
                            {
                                // The value is the raw rest of the line from the third token on,
                                // so a line with command, key, then "red, wide" gives the value
                                // "red, wide" rather than just "red".
                                int start = line.IndexOf(tokens[0]) + tokens[0].Length;
                                start = line.IndexOf(tokens[1], start) + tokens[1].Length;
                                text = line.Substring(line.IndexOf(tokens[2], start));
                            }
                            current.GetLabels().Add(new PolylineLoader.PathLabel(tokens[1], text));
                        }
                    }
                }
            }
            finally
            {
                // Closing in finally releases the reader even if parsing throws.
                readers[r].Close();
            }
        }
        return traces;
    }

    /// <summary>
    /// Writes one root element with a child per trace: an optional anchor attribute holding X and Y
    /// joined by a separator, an element per label with key and value attributes, and an element
    /// per closed segment holding an element per point. Open segments are not written; numbers use
    /// the invariant format.
    /// </summary>
    public static void SaveDocument(List<PolylineLoader.Trace> traces, string path)
    {
        XmlWriter writer = XmlWriter.Create(path);
        writer.WriteStartDocument();
        writer.WriteStartElement(StringResolver.ResolveString(-1736848153));
        foreach (PolylineLoader.Trace trace in traces)
        {
            writer.WriteStartElement(StringResolver.ResolveString(-1736907247));
            if (trace.Anchor.HasValue)
            {
                Point2D2 anchor = trace.Anchor.Value;
                writer.WriteAttributeString(StringResolver.ResolveString(-1736909571), anchor.X.ToString(NumberFormat.Invariant) + StringResolver.ResolveString(-1736853839) + anchor.Y.ToString(NumberFormat.Invariant));
            }
            foreach (PolylineLoader.PathLabel label in trace.GetLabels())
            {
                writer.WriteStartElement(StringResolver.ResolveString(-1736909587));
                writer.WriteAttributeString(StringResolver.ResolveString(-1736909582), label.Key);
                writer.WriteAttributeString(StringResolver.ResolveString(-1736854844), label.Value);
                writer.WriteEndElement();
            }
            foreach (List<Point2D2> segment in trace.GetSegments())
            {
                writer.WriteStartElement(StringResolver.ResolveString(-1736911575));
                foreach (Point2D2 point in segment)
                {
                    writer.WriteStartElement(StringResolver.ResolveString(-1736927292));
                    writer.WriteAttributeString(StringResolver.ResolveString(-1736845165), point.X.ToString(NumberFormat.Invariant));
                    writer.WriteAttributeString(StringResolver.ResolveString(-1736912869), point.Y.ToString(NumberFormat.Invariant));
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
    /// A key and value attached to a traced area.
    /// </summary>
    public sealed class PathLabel
    {
        /// <summary>
        /// EnsureLabel compares Key to decide whether a layer label is still needed.
        /// </summary>
        public string Key;
        public string Value;

        public PathLabel(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    /// <summary>
    /// A traced area with an optional anchor point, labels, closed and open outlines.
    /// </summary>
    public sealed class Trace
    {
        /// <summary>
        /// Set only when the start line carries two coordinates; AttachByAnchor skips traces
        /// without one.
        /// </summary>
        public Point2D2? Anchor;
        private List<PolylineLoader.PathLabel> labels = new List<PolylineLoader.PathLabel>();
        /// <summary>
        /// Closed outlines; NestPolygons and MergeHoles test only the first, later ones may be
        /// reversed holes.
        /// </summary>
        private List<List<Point2D2>> segments = new List<List<Point2D2>>();
        /// <summary>
        /// Open outlines, kept only when keepOpen is set while parsing.
        /// </summary>
        private List<List<Point2D2>> openSegments = new List<List<Point2D2>>();

        public Trace()
        {
        }

        /// <summary>
        /// The getters return the live lists, which the loader's helpers change in place.
        /// </summary>
        public List<PolylineLoader.PathLabel> GetLabels()
        {
            return labels;
        }

        public List<List<Point2D2>> GetSegments()
        {
            return segments;
        }

        public List<List<Point2D2>> GetOpenSegments()
        {
            return openSegments;
        }
    }
}
