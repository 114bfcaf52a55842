/// <summary>
/// Loads the first sheet of a drawing file and cuts its elements down to an axis-aligned box.
/// ClipShapes sends each element through ClipElement, which picks a routine by runtime type. Arcs
/// are cut at their crossings with the box by angle, and straight segments use the crossings from
/// IntersectionCalculator. Outline edges and triangles use the Cohen–Sutherland routine ClipLine,
/// labels are kept or dropped whole, and groups are clipped child by child and rebuilt. Every
/// routine returns a list of pieces that may be empty, so one input can vanish or split into
/// several outputs; the only shared state is the cached sort delegate in AngleKeys.
/// </summary>
internal static class ShapeClipper
{
    /// <summary>
    /// Returns the entities of the first sheet the loader produces and passes that sheet's layer
    /// list back through layers; further sheets are ignored.
    /// </summary>
    public static System.Collections.Generic.List<LayoutElement> LoadShapes(string path, out System.Collections.Generic.List<DrawingLoader.LayerInfo> layers, System.Collections.Generic.Dictionary<string, string[]> options, bool flag)
    {
        // A missing path stops here with FileNotFoundException before the loader is called.
        if (!System.IO.File.Exists(path))
        {
            throw new System.IO.FileNotFoundException("Failed to locate the IFC file at path: " + path);
        }
        var resolvedOptions = options;
        // A null options map is replaced by an empty dictionary, so the loader always receives a
        // non-null one.
        if (options == null)
        {
            resolvedOptions = new System.Collections.Generic.Dictionary<string, string[]>();
        }

        options = resolvedOptions;
        var sheets = DrawingLoader.ReadDrawingWithOptions(path, false, false, true, true, options, flag, null);
        // Index 0 requires the loader to have returned at least one sheet.
        layers = sheets[0].Layers;
        System.Collections.Generic.List<LayoutElement> entities = sheets[0].Entities;
        return entities;
    }

    /// <summary>
    /// Each input element can contribute zero, one or several pieces, appended in input order into
    /// one flat list; a group stays a single ShapeGroup entry.
    /// </summary>
    public static System.Collections.Generic.List<LayoutElement> ClipShapes(System.Collections.Generic.List<LayoutElement> elements, Bounds bounds)
    {
        var result = new System.Collections.Generic.List<LayoutElement>();
        foreach (var element in elements)
        {
            var pieces = ClipElement(element, bounds);
            result.AddRange(pieces);
        }

        return result;
    }

    private static System.Collections.Generic.List<LayoutElement> ClipElement(LayoutElement element, Bounds bounds)
    {
        var result = new System.Collections.Generic.List<LayoutElement>();
        // ArcSegment is tested before Segment, so if an arc is also a Segment it still takes the
        // angular path rather than straight-line clipping. An element of any type not listed fails
        // every test and yields an empty list, so it is dropped from the output.
        if (element is ArcSegment)
        {
            result.AddRange(ClipArc(element as ArcSegment, bounds));
        }
        else
        {
            if (element is Segment)
            {
                result.AddRange(ClipSegment(element as Segment, bounds));
            }
            else
            {
                if (element is Outline2)
                {
                    result.AddRange(ClipOutline(element as Outline2, bounds));
                }
                else
                {
                    if (element is TextLabel)
                    {
                        result.AddRange(ClipLabel(element as TextLabel, bounds));
                    }
                    else
                    {
                        if (element is ShapeGroup)
                        {
                            result.AddRange(ClipGroup(element as ShapeGroup, bounds));
                        }
                        else
                        {
                            if (element is ArcShape)
                            {
                                result.AddRange(ClipArcShape(element as ArcShape, bounds));
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Treats now as the centre and nou and nov as the start and end points. Every crossing and
    /// both ends get an angle from the positive X axis, the angles are brought onto one increasing
    /// span, and the inside stretches are read off as consecutive pairs.
    /// </summary>
    private static System.Collections.Generic.List<LayoutElement> ClipArc(ArcSegment arc, Bounds bounds)
    {
        var span = new ShapeClipper.AngleSpan();
        var angles = new System.Collections.Generic.List<System.Tuple<double, Point2D>>();
        var reference = new Vector2(1, 0);
        foreach (Point2D point in IntersectionCalculator.GetSegmentIntersections(bounds, arc))
        {
            var direction = new Vector2(point.X - arc.now.X, point.Y - arc.now.Y);
            direction.Normalize();
            // Adding 360 and taking the remainder maps a signed angle into the range 0 up to below
            // 360; for example -90 becomes 270, while 45 stays 45.
            angles.Add(new System.Tuple<double, Point2D>((Vector2.AngleBetween(reference, direction) + 360) % 360, point));
        }

        var startDirection = new Vector2(arc.nou.X - arc.now.X, arc.nou.Y - arc.now.Y);
        startDirection.Normalize();
        var endDirection = new Vector2(arc.nov.X - arc.now.X, arc.nov.Y - arc.now.Y);
        endDirection.Normalize();
        span.StartAngle = (Vector2.AngleBetween(reference, startDirection) + 360) % 360;
        span.EndAngle = (Vector2.AngleBetween(reference, endDirection) + 360) % 360;
        // Unwraps the span so the end angle is always greater than or equal to the start; for
        // example, start 300 and end 30 become 300 to 390. Crossing angles below the start are
        // moved up by 360 degrees on such an arc so they match the unwrapped span.
        if (span.EndAngle < span.StartAngle)
        {
            span.EndAngle = span.EndAngle + 360;
            for (int angleIndex = 0; angleIndex < angles.Count; angleIndex++)
            {
                if (angles[angleIndex].Item1 < span.StartAngle)
                {
                    angles[angleIndex] = new System.Tuple<double, Point2D>(angles[angleIndex].Item1 + 360, angles[angleIndex].Item2);
                }
            }
        }

        // Keeps only crossings on the arc's own span, ends included, and sorts them by angle. The
        // key selector is built on first use and cached in AngleKeys.AngleSelector for later
        // calls.
        System.Collections.Generic.List<System.Tuple<double, Point2D>> sorted = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Where(angles, span.IsWithinSpan), ShapeClipper.AngleKeys.AngleSelector ?? (ShapeClipper.AngleKeys.AngleSelector = new System.Func<System.Tuple<double, Point2D>, double>(ShapeClipper.AngleKeys.Instance.GetAngle))));
        // An end point inside the bounds opens or closes an inside stretch, so it goes at the
        // front or back of the ordered list with the span's start or end angle.
        if (bounds.Contains(arc.nou))
        {
            sorted.Insert(0, new System.Tuple<double, Point2D>(span.StartAngle, arc.nou));
        }

        if (bounds.Contains(arc.nov))
        {
            sorted.Add(new System.Tuple<double, Point2D>(span.EndAngle, arc.nov));
        }

        int index;
        System.Collections.Generic.List<LayoutElement> result = new System.Collections.Generic.List<LayoutElement>();
        // Entries are taken two at a time as enter and leave points. For example, start inside
        // plus one crossing gives [start, crossing] and one arc, and both ends outside with two
        // crossings gives one arc between them. A trailing unpaired entry is dropped, and each new
        // arc keeps the original centre and index range.
        for (index = 0; index < sorted.Count - 1; index += 2)
        {
            result.Add(new ArcSegment(sorted[index].Item2, sorted[index + 1].Item2, arc.now, arc.FirstIndex, arc.LastIndex, default(System.Nullable<uint>)));
        }

        return result;
    }

    /// <summary>
    /// Decides from which end points lie inside and how many boundary crossings
    /// IntersectionCalculator reports. It returns at most one segment, a copy carrying the original
    /// indices.
    /// </summary>
    private static System.Collections.Generic.List<LayoutElement> ClipSegment(Segment segment, Bounds bounds)
    {
        var result = new System.Collections.Generic.List<LayoutElement>();
        var clipped = new Segment(segment.Start, segment.End, segment.FirstIndex, segment.LastIndex, default(System.Nullable<uint>));
        System.Collections.Generic.List<Point2D> intersections = IntersectionCalculator.GetBoundaryIntersections(bounds, segment);
        // Whenever the start lies inside, the copy is kept; its end moves to the crossing only
        // when the end is outside and exactly one crossing was found, otherwise both original ends
        // stay.
        if (bounds.Contains(segment.Start))
        {
            if (!bounds.Contains(segment.End) && intersections.Count == 1)
            {
                clipped.End = intersections[0];
            }

            result.Add(clipped);
        }
        else
        {
            // With the start outside, an inside end and a single crossing move the start there.
            // Otherwise exactly two crossings give the piece between them, in the order reported.
            // Any other case, such as no crossings, drops the segment.
            if (bounds.Contains(segment.End) && intersections.Count == 1)
            {
                clipped.Start = intersections[0];
                result.Add(clipped);
            }
            else
            {
                if (intersections.Count == 2)
                {
                    clipped.Start = intersections[0];
                    clipped.End = intersections[1];
                    result.Add(clipped);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Builds a fresh outline holding only what lies inside the bounds. Its edge pairs are cut with
    /// ClipLine, and each triangle becomes the convex polygon it shares with the box, which is
    /// handed to AddContours.
    /// </summary>
    private static System.Collections.Generic.List<LayoutElement> ClipOutline(Outline2 outline, Bounds bounds)
    {
        var clipped = new Outline2(outline.FirstIndex, outline.Flags, outline.Thickness, outline.LastIndex, outline.Payload, false, default(System.Nullable<uint>));
        int triangleIndex, cornerIndex, edgeIndex;
        // Edges stores point indices in pairs, so each step reads one line from Points[Edges[i]]
        // to Points[Edges[i + 1]].
        for (edgeIndex = 0; edgeIndex < outline.Edges.Count - 1; edgeIndex += 2)
        {
            var first = outline.Points[outline.Edges[edgeIndex]];
            Point2D second = outline.Points[outline.Edges[edgeIndex + 1]];
            double x1 = first.X;
            double x2 = second.X;
            double y1 = first.Y;
            double y2 = second.Y;
            if (ClipLine(ref x1, ref y1, ref x2, ref y2, bounds))
            {
                Point2D start = new Point2D(x1, y1);
                // When an accepted piece starts where the previous one ended, the point is not
                // repeated; the new edge reuses it, because Count - 2 then points at that shared
                // end.
                if (clipped.Points.Count == 0 || System.Linq.Enumerable.Last(clipped.Points) != start)
                {
                    clipped.Points.Add(start);
                }

                clipped.Points.Add(new Point2D(x2, y2));
                clipped.Edges.Add(clipped.Points.Count - 2);
                clipped.Edges.Add(clipped.Points.Count - 1);
            }
        }

        // Runs only when there is at least one index triple.
        if (outline.Triangles.Count > 2)
        {
            // Box corners are needed because a triangle covering a corner of the bounds has that
            // corner as a vertex of its clipped polygon, and edge clipping alone never produces
            // it.
            var corners = new System.Collections.Generic.List<Point2D>()
            {
                bounds.Min,
                bounds.Max,
                new Point2D(bounds.Min.X, bounds.Max.Y),
                new Point2D(bounds.Max.X, bounds.Min.Y)
            };
            var contours = new System.Collections.Generic.List<System.Collections.Generic.List<Point2D>>();
            for (triangleIndex = 0; triangleIndex < outline.Triangles.Count - 1; triangleIndex += 3)
            {
                Point2D vertexA = outline.Points[outline.Triangles[triangleIndex]];
                Point2D vertexB = outline.Points[outline.Triangles[triangleIndex + 1]];
                Point2D vertexC = outline.Points[outline.Triangles[triangleIndex + 2]];
                var triangle = new System.Collections.Generic.List<Point2D>()
                {
                    vertexA,
                    vertexB,
                    vertexC
                };
                // A hash set keeps each clipped point once, since neighbouring edges report the
                // same shared vertex or boundary point.
                var contour = new System.Collections.Generic.HashSet<Point2D>();
                for (cornerIndex = 0; cornerIndex < 3; cornerIndex++)
                {
                    int fromIndex = cornerIndex;
                    int toIndex = cornerIndex == 2 ? 0 : cornerIndex + 1;
                    Point2D from = triangle[fromIndex];
                    Point2D to = triangle[toIndex];
                    double fromX = from.X;
                    double toX = to.X;
                    double fromY = from.Y;
                    double toY = to.Y;
                    if (ClipLine(ref fromX, ref fromY, ref toX, ref toY, bounds))
                    {
                        Point2D key = new Point2D(fromX, fromY);
                        if (contour.Count == 0 || System.Linq.Enumerable.Last(contour) != key)
                        {
                            contour.Add(key);
                        }

                        contour.Add(new Point2D(toX, toY));
                    }
                }

                foreach (Point2D corner in corners)
                {
                    if (IsInsideTriangle(triangle, corner))
                    {
                        contour.Add(corner);
                    }
                }

                // Fewer than three distinct points means the triangle met the box only at a point
                // or along a line, so it adds no contour.
                if (contour.Count > 2)
                {
                    // A triangle clipped to a rectangle is convex, so ordering its points by Atan2
                    // around their average gives a valid polygon outline.
                    double centreX = System.Linq.Enumerable.Average(contour, p => p.X);
                    double centreY = System.Linq.Enumerable.Average(contour, p => p.Y);
                    contours.Add(System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(contour, p => System.Math.Atan2(p.Y - centreY, p.X - centreX))));
                }
            }

            if (contours.Count > 0)
            {
                clipped.AddContours(contours, false, true);
            }
        }

        var result = new System.Collections.Generic.List<LayoutElement>();
        // An outline with nothing left inside is dropped. When any part survives and Payload is
        // set, the original outline is returned unchanged instead of the clipped copy.
        if (clipped.Edges.Count > 0 || clipped.Triangles.Count > 0)
        {
            if (outline.Payload != null)
            {
                result.Add(outline);
            }
            else
            {
                result.Add(clipped);
            }
        }

        return result;
    }

    /// <summary>
    /// Labels are never cut: the label object is either returned as is or dropped.
    /// </summary>
    private static System.Collections.Generic.List<LayoutElement> ClipLabel(TextLabel label, Bounds bounds)
    {
        // labelBounds starts as a zero-size box at the anchor and is passed to Initialize. The
        // label survives only if both Min and Max of that box lie inside, so for a box still at
        // the anchor only the anchor is tested.
        Bounds labelBounds = new Bounds(label.Anchor, label.Anchor);
        label.Initialize(labelBounds);
        var result = new System.Collections.Generic.List<LayoutElement>();
        if (bounds.Contains(labelBounds.Min))
        {
            if (bounds.Contains(labelBounds.Max))
            {
                result.Add(label);
            }
        }

        return result;
    }

    /// <summary>
    /// Clips every child through ClipElement, so nested groups recurse. It always returns exactly
    /// one new group with the original index range, even when every child was clipped away and the
    /// group is empty.
    /// </summary>
    private static System.Collections.Generic.List<LayoutElement> ClipGroup(ShapeGroup group, Bounds bounds)
    {
        var result = new System.Collections.Generic.List<LayoutElement>();
        foreach (LayoutElement child in group.Children)
        {
            var pieces = ClipElement(child, bounds);
            result.AddRange(pieces);
        }

        {
            var clippedGroup = new ShapeGroup(result, group.FirstIndex, group.LastIndex);
            return new System.Collections.Generic.List<LayoutElement>()
            {
                clippedGroup
            };
        }
    }

    /// <summary>
    /// Collect fills points and indices for the bounds. Each consecutive pair of points becomes a
    /// straight Segment from indices[index] to the shape's LastIndex and is then cut by
    /// ClipSegment, so the result holds only straight pieces.
    /// </summary>
    private static System.Collections.Generic.List<LayoutElement> ClipArcShape(ArcShape shape, Bounds bounds)
    {
        var points = new System.Collections.Generic.List<Point2D>();
        var indices = new System.Collections.Generic.List<int>();
        shape.Collect(ref points, ref indices, bounds);
        var result = new System.Collections.Generic.List<LayoutElement>();
        for (int index = 0; index < points.Count - 1; index += 2)
        {
            var segment = new Segment(points[index], points[index + 1], indices[index], shape.LastIndex, default(System.Nullable<uint>));
            result.AddRange(ClipSegment(segment, bounds));
        }

        return result;
    }

    /// <summary>
    /// Cohen–Sutherland clipping: the coordinates are moved in place to the part of the line inside
    /// the bounds and true is returned, or false when no part is inside. Callers read the ref
    /// values only on true, since on false they may already have been moved.
    /// </summary>
    private static bool ClipLine(ref double x1, ref double y1, ref double x2, ref double y2, Bounds bounds)
    {
        int outCode1 = ComputeOutCode(x1, y1, bounds);
        double clippedX, clippedY;
        int outCode;
        int outCode2 = ComputeOutCode(x2, y2, bounds);
        bool accepted = false;
        while (true)
        {
            // Both codes zero means both ends are inside, so the current line is accepted.
            if ((outCode1 | outCode2) == 0)
            {
                accepted = true;
                break;
            }

            // A shared bit means both ends lie beyond the same side, so no part can cross the box.
            if ((outCode1 & outCode2) > 0)
                break;

            clippedX = 0;
            clippedY = 0;
            // The first end is moved while it is outside, then the second. Above is handled before
            // below, right and left. Each move puts the point on that boundary, which clears that
            // bit, so the loop ends after a few passes.
            outCode = outCode1 > 0 ? outCode1 : outCode2;
            if ((outCode & 8) > 0)
            {
                // The divisor is not zero here: this end is above and, since no bit is shared, the
                // other is not, so y1 and y2 differ. The same reasoning holds in the other three
                // branches.
                clippedX = x1 + (x2 - x1) * (bounds.Max.Y - y1) / (y2 - y1);
                clippedY = bounds.Max.Y;
            }
            else
            {
                if ((outCode & 4) > 0)
                {
                    clippedX = x1 + (x2 - x1) * (bounds.Min.Y - y1) / (y2 - y1);
                    clippedY = bounds.Min.Y;
                }
                else
                {
                    if ((outCode & 2) > 0)
                    {
                        // Example with bounds (0,0) to (10,10) and line (5,5) to (15,5): the
                        // second end has code 2, this branch gives y 5 and x 10, and the line
                        // becomes (5,5) to (10,5).
                        clippedY = y1 + (y2 - y1) * (bounds.Max.X - x1) / (x2 - x1);
                        clippedX = bounds.Max.X;
                    }
                    else
                    {
                        if ((outCode & 1) > 0)
                        {
                            clippedY = y1 + (y2 - y1) * ((bounds.Min.X - x1) / (x2 - x1));
                            clippedX = bounds.Min.X;
                        }
                    }
                }
            }

            // outCode equals outCode1 only when the first end was chosen, because equal nonzero
            // codes share bits and were rejected above.
            if (outCode == outCode1)
            {
                x1 = clippedX;
                y1 = clippedY;
                outCode1 = ComputeOutCode(x1, y1, bounds);
            }
            else
            {
                x2 = clippedX;
                y2 = clippedY;
                outCode2 = ComputeOutCode(x2, y2, bounds);
            }
        }

        return accepted;
    }

    /// <summary>
    /// Bits are 1 for left, 2 for right, 4 for below and 8 for above. Min is taken as the minimum
    /// corner and Max as the maximum. Points on an edge count as inside.
    /// </summary>
    private static int ComputeOutCode(double x, double y, Bounds bounds)
    {
        int code = 0;
        // Left and right exclude each other, as do below and above, so a point gets at most one
        // horizontal and one vertical bit; the lower-left region is 1 | 4 = 5.
        if (x < bounds.Min.X)
        {
            code |= 1;
        }
        else
        {
            if (x > bounds.Max.X)
            {
                code |= 2;
            }
        }

        if (y < bounds.Min.Y)
        {
            code |= 4;
        }
        else
        {
            if (y > bounds.Max.Y)
            {
                code |= 8;
            }
        }

        return code;
    }

    /// <summary>
    /// Sets each point as the XY of a zero vector, so the Z of each cross product is the 2D cross
    /// of an edge with the vector from its start to the point. Its sign tells which side of that
    /// edge the point lies on.
    /// </summary>
    private static bool IsInsideTriangle(System.Collections.Generic.List<Point2D> triangle, Point2D point)
    {
        var vertexA = Vector3.Zero();
        vertexA.XY = triangle[0];
        var vertexB = Vector3.Zero();
        vertexB.XY = triangle[1];
        var vertexC = Vector3.Zero();
        vertexC.XY = triangle[2];
        var candidate = Vector3.Zero();
        candidate.XY = point;
        var edgeAB = vertexB - vertexA;
        var edgeBC = vertexC - vertexB;
        var edgeCA = vertexA - vertexC;
        var toA = candidate - vertexA;
        var toB = candidate - vertexB;
        var toC = candidate - vertexC;
        var crossA = Vector3.Cross(edgeAB, toA);
        var crossB = Vector3.Cross(edgeBC, toB);
        var crossC = Vector3.Cross(edgeCA, toC);
        // Inside means all three signs agree, which works for either winding. A point on an edge
        // or vertex gives a zero and returns false. Example: triangle (0,0), (4,0), (0,4) and
        // point (1,1) give Z values 4, 8 and 4, so the point is inside.
        return (crossA.Z > 0 && crossB.Z > 0 && crossC.Z > 0) || (crossA.Z < 0 && crossB.Z < 0 && crossC.Z < 0);
    }

    /// <summary>
    /// Holds the arc's start and end angles after unwrapping. IsWithinSpan is the Where predicate
    /// in ClipArc and reads these fields when ToList runs, after both have been set.
    /// </summary>
    private sealed class AngleSpan
    {
        public double StartAngle;
        public double EndAngle;

        internal bool IsWithinSpan(System.Tuple<double, Point2D> entry)
        {
            // Both ends are inclusive, so a crossing exactly at an arc end is kept.
            if (entry.Item1 >= StartAngle)
            {
                return entry.Item1 <= EndAngle;
            }

            return false;
        }
    }

    /// <summary>
    /// Supplies the angle sort key for ClipArc. Instance is the single object whose GetAngle is
    /// wrapped into AngleSelector, which stays null until the first arc is clipped.
    /// </summary>
    [System.Serializable]
    private sealed class AngleKeys
    {
        public static System.Func<System.Tuple<double, Point2D>, double> AngleSelector;
        public static readonly ShapeClipper.AngleKeys Instance = new ShapeClipper.AngleKeys();

        internal double GetAngle(System.Tuple<double, Point2D> entry)
        {
            return entry.Item1;
        }
    }
}
