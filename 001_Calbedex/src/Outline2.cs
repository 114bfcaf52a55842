/*
 * Holds a 2D shape as a vertex list, triangle indices for filled areas, and edge index pairs for
 * lines drawn at a thickness. Parse builds one from split text tokens, AddPoints and AddContours
 * append point lists, and FromXml reads back what ToXml writes, except feid. Triangles and Edges
 * index into Points, so every append offsets new indices by the vertex count held before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

/// <summary>
///   Multi-polygon that may have zero or more void polygons
/// </summary>
internal sealed partial class Outline2 : LayoutElement
{
    public int Flags;
    public List<Point2D> Points;
    /// <summary>
    /// Vertex indices into Points, read in groups of three as triangles.
    /// </summary>
    public List<int> Triangles;
    /// <summary>
    /// Vertex indices taken in pairs as segments; any entry makes Initialize pad the bounds by half
    /// the thickness.
    /// </summary>
    public List<int> Edges;
    public double Thickness;
    public bool ShowEnds = true;
    public List<Point2D> ControlPoints;
    public ShapeMode Mode;
    public bool IsClosed;
    public byte[] Payload;
    public bool IsSelectable = true;
    private Style2 brushStyle;
    private Layer owner;

    public Outline2(int firstIndex, int flags, double thickness, int lastIndex, byte[] payload = null, bool isClosed = false, uint? optionalId = null)
    {
        FirstIndex = firstIndex;
        Flags = flags;
        Points = new List<Point2D>();
        Triangles = new List<int>();
        Edges = new List<int>();
        Thickness = thickness;
        ControlPoints = new List<Point2D>();
        LastIndex = lastIndex;
        Payload = payload;
        IsClosed = isClosed;
        OptionalId = optionalId;
    }

    public override void AddItem(Point2D offset)
    {
        for (var i = 0; i < Points.Count; i++)
        {
            Points[i] += offset;
        }
    }

    public override void SetScale(double scale)
    {
        // Multiplies each vertex by scale, so scaling is about the origin; Thickness scales with
        // it, unlike in SetScaleFor.
        for (var i = 0; i < Points.Count; i++)
        {
            Points[i] *= scale;
        }

        Thickness *= scale;
    }

    public override void SetScaleFor(double angle, Point2D pivot)
    {
        for (var i = 0; i < Points.Count; i++)
        {
            var p = Points[i];
            Points[i] = p.RotatedAround(angle, pivot);
        }
    }

    public override void Initialize(Bounds bounds)
    {
        var box = new Bounds();
        foreach (var p in Points)
        {
            box.Expand(p);
        }

        // Lines have width, so only when there are edges is the box padded by half the thickness:
        // points (0,0) and (10,0) with thickness 2 give a box from (-1,-1) to (11,1).
        if (Edges.Count > 0)
        {
            box.Expand(box.Min - new Point2D(Thickness / 2, Thickness / 2));
            box.Expand(box.Max + new Point2D(Thickness / 2, Thickness / 2));
        }

        bounds.Expand(box);
    }

    public override void Collect(ref List<Point2D> vertices, ref List<int> attributes, Bounds box)
    {
        // Each edge index yields one vertex, so consecutive pairs form segments, and each vertex
        // is tagged with FirstIndex.
        foreach (var t in Edges)
        {
            var p = Points[t];
            vertices.Add(p);
            attributes.Add(FirstIndex);
        }
    }

    public override string ToString() => string.Concat("MultiPolygon", "(", Join(Points), ",", Join(Edges), ",", Join(Triangles));

    public override bool IsValid => false;

    public static Outline2 Parse(string[] splitLine, bool packAttribute)
    {
        // Token layout: [1] FirstIndex, [2] Flags, [3] invariant-culture thickness, [4] LastIndex,
        // [5] vertex count, [6] number of tokens in the index section, then x,y pairs, then the
        // index section.
        var metadataId = int.Parse(splitLine[1]);
        var triangulatableId = int.Parse(splitLine[2]);
        var ret = new Outline2(metadataId, triangulatableId, double.Parse(splitLine[3], Cultures.Invariant), int.Parse(splitLine[4]));
        if (packAttribute)
        {
            // Packing sets the top byte of both ids, e.g. FirstIndex 5 becomes 0xff000005, which
            // is negative as an int.
            ret.FirstIndex |= unchecked((int)0xff000000);
            ret.Flags |= unchecked((int)0xff000000);
        }

        var lineOffset = 5;

        var vertCnt = int.Parse(splitLine[lineOffset]);
        var triCnt = int.Parse(splitLine[lineOffset + 1]);
        for (var i = 0; i < vertCnt; i++)
        {
            ret.Points.Add(new Point2D(double.Parse(splitLine[lineOffset + 2 + (i * 2)], Cultures.Invariant), double.Parse(splitLine[lineOffset + 3 + (i * 2)], Cultures.Invariant)));
        }

        // cursor counts every index-section token, length tokens included, to match the count from
        // [6]; with 4 vertices the section starts at token 15, and the entry '4 0 1 2 3' uses 5
        // tokens.
        var cursor = 0;
        var cursorBase = lineOffset + 2 + (vertCnt * 2);

        var loops = new List<List<Point2D>>
        {
            new List<Point2D>(),
        };
        while (triCnt > cursor)
        {
            var loopLen = int.Parse(splitLine[cursorBase + cursor++]);
            loopLen = Math.Abs(loopLen);
            //  tri vs polygon
            if (loopLen == 3)
            {
                // This is just a triangle, not a loop
                ret.Triangles.Add(int.Parse(splitLine[cursorBase + cursor++]));
                ret.Triangles.Add(int.Parse(splitLine[cursorBase + cursor++]));
                ret.Triangles.Add(int.Parse(splitLine[cursorBase + cursor++]));
                continue;
            }

            // is a polygon, it needs triangulation
            loops[0].Clear();
            var loop = new int[loopLen];
            for (var l = 0; l < loopLen; l++)
            {
                loop[l] = int.Parse(splitLine[cursorBase + cursor++]);
                loops[0].Add(ret.Points[loop[l]]);
            }

            // The returned values are positions within the loop, which loop[si] maps back to
            // Points indices; loops[0] is cleared and reused for each polygon.
            var cutEar = IndexSorter.dhi(loops, 0);
            foreach (var si in cutEar)
            {
                ret.Triangles.Add(loop[si]);
            }
        }

        return ret;
    }

    public void AddPoints(List<Point2D> points, bool l, bool c)
    {
        // New indices are offset by the prior vertex count; points must be non-empty, since the
        // closing check reads its last item.
        var currentIndex = Points.Count;
        Points.AddRange(points);
        // If the input is a linestring
        if (l)
        {
            for (var p = 0; p < points.Count - 1; p++)
            {
                Edges.Add(p + currentIndex);
                Edges.Add(p + 1 + currentIndex);
            }
        }

        // If a closed loop
        if (points[points.Count - 1] == points[0])
        {
            // This edits only the caller's list; Points keeps the closing vertex, and triangle
            // indices still match because that vertex was last.
            points.RemoveAt(points.Count - 1);
        }

        // If a polygon, then triangulate it
        if (!c)
        {
            return;
        }

        var triangulate = new Triangulator();
        var triangulation = triangulate.Triangulate(points.ToArray(), false);
        foreach (var si in triangulation)
        {
            Triangles.Add(si + currentIndex);
        }
    }

    public void AddContours(List<List<Point2D>> pointList, bool connectPoints, bool triangulate)
    {
        if (!connectPoints && !triangulate)
        {
            return;
        }

        foreach (var points in pointList)
        {
            // Collapses consecutive duplicates in the caller's lists in place, stepping j back
            // after a removal: [A,A,A,B] becomes [A,B].
            for (var j = 1; j < points.Count; j++)
            {
                if (points[j - 1] != points[j])
                {
                    continue;
                }

                points.RemoveAt(j);
                j--;
            }
        }

        if (!connectPoints)
        {
            // With fill only, contours of two or fewer points are dropped; with lines on, they
            // stay and are also passed to triangulation.
            pointList = pointList.Where(p => p.Count > 2).ToList();
        }

        var zeroIndexOffset = Points.Count;
        foreach (var points in pointList)
        {
            // Mesh Lines
            if (connectPoints)
            {
                for (var p = 0; p < points.Count - 1; p++)
                {
                    // Points.Count is read before this contour's AddRange: with 10 existing
                    // points, a 4-point contour adds edges 10-11, 11-12 and 12-13.
                    Edges.Add(Points.Count + p);
                    Edges.Add(Points.Count + p + 1);
                }
            }

            Points.AddRange(points);
        }

        if (!triangulate)
        {
            return;
        }

        // Returned indices count from zero across all contours, so they are shifted by the vertex
        // count held before this call.
        var indices = IndexSorter.dhi(pointList, 0);
        if (zeroIndexOffset > 0)
        {
            indices = Array.ConvertAll(indices, point => point + zeroIndexOffset);
        }

        Triangles.AddRange(indices);
    }

    public override XElement ToXml(bool full, int decimalPlaces = 5)
    {
        var decFormat = Indent(decimalPlaces);
        // XElement drops null content, so edgepadding, end, fulllength and m appear only when not
        // at their defaults, and feid only when full is true.
        var multiPolygonEl = new XElement(
            "mpg",
            new XAttribute("s", FirstIndex),
            new XAttribute("t", Flags),
            new XAttribute(
                "size",
                Thickness.ToString(decFormat, System.Globalization.CultureInfo.InvariantCulture)),
            new XAttribute("vs", JoinItems(Points, decimalPlaces)),
            new XAttribute("ts", Join(Triangles)),
            new XAttribute("ls", Join(Edges)),
            full ? new XAttribute("feid", LastIndex) : null,
            ShowEnds ? null : new XAttribute("edgepadding", 0),
            Mode != 0 ? new XAttribute("end", (int)Mode) : null,
            IsClosed ? new XAttribute("fulllength", IsClosed.ToString()) : null,
            OptionalId.HasValue ? new XAttribute("m", OptionalId.Value) : null);
        if (Payload != null)
        {
            multiPolygonEl.Add(new XAttribute("seamMask", Convert.ToBase64String(Payload)));
            if (ControlPoints.Count > 0)
            {
                multiPolygonEl.Add(new XAttribute("seamParameters", JoinItems(ControlPoints, decimalPlaces)));
            }
        }

        return multiPolygonEl;
    }

    internal static Outline2 FromXml(XElement x, int featureId)
    {
        // LastIndex comes from featureId, not feid; s, t, size, vs, ts and ls must exist, or
        // reading .Value throws.
        var ret = new Outline2(int.Parse(x.Attribute("s").Value), int.Parse(x.Attribute("t").Value), double.Parse(x.Attribute("size").Value, CultureInfo.InvariantCulture), featureId);

        if (x.Attribute("m") != null)
        {
            ret.OptionalId = uint.Parse(x.Attribute("m").Value);
        }

        var fullVerts = x.Attribute("vs").Value.Split(
            new[]
            {
                ",",
            },
            StringSplitOptions.RemoveEmptyEntries);
        var tris = x.Attribute("ts").Value.Split(
            new[]
            {
                ",",
            },
            StringSplitOptions.RemoveEmptyEntries);
        var lines = x.Attribute("ls").Value.Split(
            new[]
            {
                ",",
            },
            StringSplitOptions.RemoveEmptyEntries);
        // The lists are replaced; an empty attribute gives an empty list because empty entries are
        // removed.
        ret.Points = fullVerts.Select(id => Point2D.Parse(id)).ToList();
        ret.Triangles = tris.Select(id => int.Parse(id)).ToList();
        ret.Edges = lines.Select(id => int.Parse(id)).ToList();
        if (x.Attribute("edgepadding") != null)
        {
            // The attribute's presence alone turns ShowEnds off, whatever its value.
            ret.ShowEnds = false;
        }

        if (x.Attribute("end") != null)
        {
            ret.Mode = (ShapeMode)int.Parse(x.Attribute("end").Value);
        }

        var fullLengthAttr = x.Attribute("fulllength");
        if (fullLengthAttr != null)
        {
            // A value that cannot be parsed leaves IsClosed false.
            bool.TryParse(fullLengthAttr.Value, out ret.IsClosed);
        }

        var seamMaskAttr = x.Attribute("seamMask");
        if (seamMaskAttr != null)
        {
            ret.Payload = Convert.FromBase64String(seamMaskAttr.Value);
            // seamParameters is read only alongside seamMask, matching how ToXml writes them.
            if (x.Attribute("seamParameters") != null)
            {
                var offsets = x.Attribute("seamParameters").Value.Split(
                    new[]
                    {
                        ",",
                    },
                    StringSplitOptions.RemoveEmptyEntries);
                ret.ControlPoints = offsets.Select(id => Point2D.Parse(id)).ToList();
            }
        }

        return ret;
    }

    public Layer GetOwner()
    {
        return this.owner;
    }

    public void SetOwner(Layer value)
    {
        this.owner = value;
    }

    public Style2 GetBrushStyle()
    {
        return this.brushStyle;
    }

    public void SetBrushStyle(Style2 value)
    {
        this.brushStyle = value;
    }
}
