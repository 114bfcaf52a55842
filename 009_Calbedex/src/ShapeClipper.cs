/*
 * Loads drawing shapes from a file and cuts them to an axis-aligned clip box. LoadShapes reads the
 * drawing through DrawingIo and returns the entities and records of the first result. ClipAll
 * passes each shape to clip, which dispatches on runtime type and concatenates the pieces. Lines
 * and tessellated elliptic arcs end in clipLine, arcs are split at box crossings by angle, mesh
 * edges and triangles are cut with the Cohen–Sutherland routine clipSegment, glyphs are kept or
 * dropped whole, and groups recurse.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;



internal static class ShapeClipper
{

    /// <summary>
    /// A missing path throws before anything is read. Only the first element of what ReadDrawing
    /// returns is used: holesDictionary receives its Records and the method returns its Entities.
    /// </summary>
    public static List<ShapeBase> LoadShapes(string ifcFilePath, out List<DrawingIo.BlockRecord> holesDictionary, Dictionary<string, string[]> elementIfcClassSubtypes = null, bool softwareRepairModel = false)
    {
        if (!File.Exists(ifcFilePath))
        {
            throw new FileNotFoundException("数据文件转换失败。\n" + ifcFilePath);
        }


        // A null subtype map is replaced by an empty one, so ReadDrawing always receives an
        // instance.
        if (elementIfcClassSubtypes == null)
        {
            elementIfcClassSubtypes = new Dictionary<string, string[]>();
        }

        var shapesPresent = DrawingIo.ReadDrawing(ifcFilePath, false, false, true, true, elementIfcClassSubtypes, softwareRepairModel, null);

        holesDictionary = shapesPresent[0].Records;
        List<ShapeBase> shapes = shapesPresent[0].Entities;

        return shapes;
    }


    /// <summary>
    /// Output keeps input order. One shape can yield zero, one or several pieces.
    /// </summary>
    public static List<ShapeBase> ClipAll(List<ShapeBase> shapes, BoundingBox clipBox)
    {
        var cutShapes = new List<ShapeBase>();
        foreach (var shape in shapes)
        {
            var cutShape = clip(shape, clipBox);
            cutShapes.AddRange(cutShape);
        }
        return cutShapes;
    }


    /// <summary>
    /// Only the first matching branch runs. A shape of any other type yields an empty list and is
    /// dropped.
    /// </summary>
    private static List<ShapeBase> clip(ShapeBase shape, BoundingBox clipBox)
    {
        List<ShapeBase> shapes = new List<ShapeBase>();


        if (shape is ArcEntity)
        {
            shapes.AddRange(clipArc(shape as ArcEntity, clipBox));
        }
        else if (shape is LineSegment)
        {
            shapes.AddRange(clipLine(shape as LineSegment, clipBox));
        }
        else if (shape is Mesh2)
        {
            shapes.AddRange(clipMesh(shape as Mesh2, clipBox));
        }
        else if (shape is Glyph)
        {
            shapes.AddRange(clipGlyph(shape as Glyph, clipBox));
        }
        else if (shape is ElementGroup)
        {
            shapes.AddRange(clipGroup(shape as ElementGroup, clipBox));
        }
        else if (shape is EllipticArc)
        {
            shapes.AddRange(clipEllipticArc(shape as EllipticArc, clipBox));
        }
        return shapes;
    }


    /// <summary>
    /// Adding 360 and taking the remainder maps a signed angle into 0 to 360, so -90 becomes 270.
    /// Box crossings and endpoints inside the box are collected by angle along the sweep, then
    /// taken in pairs as new arcs. For example, an arc from 0 to 180 whose start lies inside and
    /// which crosses the box once at 60 gives [start at 0, hit at 60], which becomes one arc from
    /// the start to the crossing.
    /// </summary>
    private static List<ShapeBase> clipArc(ArcEntity arc, BoundingBox clipBox)
    {
        var hits = new List<Tuple<double, Vector2>>();
        var reference = new Vector2D2(1d, 0d);
        foreach (Vector2 point in SegmentIntersections.GetIntersections(clipBox, arc))
        {
            var direction = new Vector2D2(point.X - arc.Center.X, point.Y - arc.Center.Y);
            direction.Normalize();
            hits.Add(new Tuple<double, Vector2>((Vector2D2.AngleBetween(reference, direction) + 360d) % 360d, point));
        }

        var startDirection = new Vector2D2(arc.Start.X - arc.Center.X, arc.Start.Y - arc.Center.Y);
        startDirection.Normalize();
        var endDirection = new Vector2D2(arc.End.X - arc.Center.X, arc.End.Y - arc.Center.Y);
        endDirection.Normalize();

        double startAngle = (Vector2D2.AngleBetween(reference, startDirection) + 360d) % 360d;
        double endAngle = (Vector2D2.AngleBetween(reference, endDirection) + 360d) % 360d;
        // This keeps the sweep increasing from start to end. For example, start 300 and end 30
        // becomes start 300 and end 390, and crossings below the start move up by 360 to match.
        if (endAngle < startAngle)
        {
            endAngle = endAngle + 360d;
            hits = hits.Select(hit => hit.Item1 < startAngle ? new Tuple<double, Vector2>(hit.Item1 + 360d, hit.Item2) : hit).ToList();
        }

        // Crossings outside the swept range lie on the rest of the full circle and are discarded.
        var ordered = hits.Where(hit => hit.Item1 >= startAngle && hit.Item1 <= endAngle).OrderBy(hit => hit.Item1).ToList();
        if (clipBox.Contains(arc.Start))
        {
            ordered.Insert(0, new Tuple<double, Vector2>(startAngle, arc.Start));
        }
        if (clipBox.Contains(arc.End))
        {
            ordered.Add(new Tuple<double, Vector2>(endAngle, arc.End));
        }

        var shapes = new List<ShapeBase>();
        // Entries pair as 0–1, 2–3 and so on. An odd last entry is left unused.
        for (int i = 0; i + 1 < ordered.Count; i += 2)
        {
            shapes.Add(new ArcEntity(ordered[i].Item2, ordered[i + 1].Item2, arc.Center, arc.Row, arc.Column, null));
        }
        return shapes;
    }


    /// <summary>
    /// A copy is edited, so the input line keeps its points. If the start is inside, the segment is
    /// kept, and its end moves to the crossing when the end is outside with one crossing. If only
    /// the end is inside with one crossing, the start moves. With neither inside, the segment
    /// survives only with exactly two crossings, taken in the order GetIntersections returns them.
    /// Every other case returns an empty list.
    /// </summary>
    private static List<ShapeBase> clipLine(LineSegment line, BoundingBox clipBox)
    {
        var shapes = new List<ShapeBase>();
        var clipped = new LineSegment(line.StartPoint, line.EndPoint, line.Row, line.Column, null);
        List<Vector2> intersections = SegmentIntersections.GetIntersections(clipBox, line);
        if (clipBox.Contains(line.StartPoint))
        {
            if (!clipBox.Contains(line.EndPoint) && intersections.Count == 1)
            {
                clipped.EndPoint = intersections[0];
            }
            shapes.Add(clipped);
        }
        else if (clipBox.Contains(line.EndPoint) && intersections.Count == 1)
        {
            clipped.StartPoint = intersections[0];
            shapes.Add(clipped);
        }
        else if (intersections.Count == 2)
        {
            clipped.StartPoint = intersections[0];
            clipped.EndPoint = intersections[1];
            shapes.Add(clipped);
        }
        return shapes;
    }


    /// <summary>
    /// Edges are read as index pairs and triangles as index triples into Vertices. The clipped copy
    /// keeps the source's Row, Group, Width, Column and Payload.
    /// </summary>
    private static List<ShapeBase> clipMesh(Mesh2 mesh, BoundingBox clipBox)
    {
        var clipped = new Mesh2(mesh.Row, mesh.Group, mesh.Width, mesh.Column, mesh.Payload, false, null);
        for (int i = 0; i < mesh.Edges.Count - 1; i += 2)
        {
            Vector2 from = mesh.Vertices[mesh.Edges[i]];
            Vector2 to = mesh.Vertices[mesh.Edges[i + 1]];
            double x1 = from.X;
            double x2 = to.X;
            double y1 = from.Y;
            double y2 = to.Y;
            if (clipSegment(ref x1, ref y1, ref x2, ref y2, clipBox))
            {
                var start = new Vector2(x1, y1);
                // When a clipped start equals the last stored vertex, that vertex is reused, so
                // chained edges share a point instead of duplicating it.
                if (clipped.Vertices.Count == 0 || clipped.Vertices.Last() != start)
                {
                    clipped.Vertices.Add(start);
                }
                clipped.Vertices.Add(new Vector2(x2, y2));
                clipped.Edges.Add(clipped.Vertices.Count - 2);
                clipped.Edges.Add(clipped.Vertices.Count - 1);
            }
        }

        // Each triangle is intersected with the box by gathering the clipped pieces of its three
        // sides plus any box corners strictly inside it. The HashSet drops repeated points. A
        // triangle wholly inside keeps its three vertices, and a box wholly inside a triangle
        // yields its four corners.
        if (mesh.Triangles.Count > 2)
        {
            var corners = new List<Vector2> { clipBox.Min, clipBox.Max, new Vector2(clipBox.Min.X, clipBox.Max.Y), new Vector2(clipBox.Max.X, clipBox.Min.Y) };
            var polygons = new List<List<Vector2>>();
            for (int i = 0; i < mesh.Triangles.Count - 1; i += 3)
            {
                var triangle = new List<Vector2>
                {
                    mesh.Vertices[mesh.Triangles[i]],
                    mesh.Vertices[mesh.Triangles[i + 1]],
                    mesh.Vertices[mesh.Triangles[i + 2]]
                };
                var polygon = new HashSet<Vector2>();
                for (int j = 0; j < 3; j++)
                {
                    Vector2 from = triangle[j];
                    Vector2 to = triangle[j == 2 ? 0 : j + 1];
                    double x1 = from.X;
                    double x2 = to.X;
                    double y1 = from.Y;
                    double y2 = to.Y;
                    if (clipSegment(ref x1, ref y1, ref x2, ref y2, clipBox))
                    {
                        var start = new Vector2(x1, y1);
                        if (polygon.Count == 0 || polygon.Last() != start)
                        {
                            polygon.Add(start);
                        }
                        polygon.Add(new Vector2(x2, y2));
                    }
                }
                foreach (Vector2 corner in corners)
                {
                    if (isInsideTriangle(triangle, corner))
                    {
                        polygon.Add(corner);
                    }
                }
                // Fewer than three points encloses no area. The points are sorted by angle around
                // their mean, which gives a correct outline order because the intersection of a
                // triangle and a box is convex.
                if (polygon.Count > 2)
                {
                    double centreX = polygon.Average(p => p.X);
                    double centreY = polygon.Average(p => p.Y);
                    polygons.Add(polygon.OrderBy(p => Math.Atan2(p.Y - centreY, p.X - centreX)).ToList());
                }
            }
            if (polygons.Count > 0)
            {
                clipped.AddPolylines(polygons, false, true);
            }
        }

        var shapes = new List<ShapeBase>();
        // Whenever any edge or triangle survives, a mesh with a Payload is returned as the
        // original object and one without a Payload is returned as the clipped copy. If nothing
        // survives, the result is empty.
        if (clipped.Edges.Count > 0 || clipped.Triangles.Count > 0)
        {
            if (mesh.Payload != null)
            {
                shapes.Add(mesh);
            }
            else
            {
                shapes.Add(clipped);
            }
        }
        return shapes;
    }


    /// <summary>
    /// The glyph is never cut. It is returned unchanged only when both corners of the bounds passed
    /// through InitializeContext lie inside the box.
    /// </summary>
    private static List<ShapeBase> clipGlyph(Glyph glyph, BoundingBox clipBox)
    {
        var bounds = new BoundingBox(glyph.Position, glyph.Position);
        glyph.InitializeContext(bounds);
        var shapes = new List<ShapeBase>();
        if (clipBox.Contains(bounds.Min) && clipBox.Contains(bounds.Max))
        {
            shapes.Add(glyph);
        }
        return shapes;
    }


    /// <summary>
    /// Exactly one group is always returned, even when no child survives. It holds the clipped
    /// children and the original Row and Column.
    /// </summary>
    private static List<ShapeBase> clipGroup(ElementGroup group, BoundingBox clipBox)
    {
        var children = new List<ShapeBase>();
        foreach (ShapeBase child in group.Children)
        {
            children.AddRange(clip(child, clipBox));
        }
        var clipped = new ElementGroup(children, group.Row, group.Column);
        return new List<ShapeBase> { clipped };
    }


    /// <summary>
    /// Tessellate fills points and rows, which are read as consecutive pairs forming segments. Each
    /// segment takes the row of its first point and goes through clipLine, so pieces crossing the
    /// box edge are trimmed.
    /// </summary>
    private static List<ShapeBase> clipEllipticArc(EllipticArc arc, BoundingBox clipBox)
    {
        var points = new List<Vector2>();
        var rows = new List<int>();
        arc.Tessellate(ref points, ref rows, clipBox);
        var shapes = new List<ShapeBase>();
        for (int i = 0; i < points.Count - 1; i += 2)
        {
            var segment = new LineSegment(points[i], points[i + 1], rows[i], arc.Column, null);
            shapes.AddRange(clipLine(segment, clipBox));
        }
        return shapes;
    }


    /// <summary>
    /// Endpoints outside the box are moved onto its edges one at a time. The segment is accepted
    /// when both codes reach zero and rejected when both share an outside bit. With a box of 0..10
    /// on both axes, (-5,5)–(5,5) has code1 1, so its start moves to (0,5), code1 becomes 0, and
    /// the segment is accepted. The ref values are meaningful only when true is returned.
    /// </summary>
    private static bool clipSegment(ref double x1, ref double y1, ref double x2, ref double y2, BoundingBox clipBox)
    {
        int code1 = computeOutCode(x1, y1, clipBox);
        int code2 = computeOutCode(x2, y2, clipBox);
        bool accepted = false;
        while (true)
        {
            if ((code1 | code2) == 0)
            {
                accepted = true;
                break;
            }
            if ((code1 & code2) > 0)
            {
                break;
            }
            double x = 0d;
            double y = 0d;
            // A first endpoint that is outside is moved before the second one.
            int codeOut = code1 > 0 ? code1 : code2;
            // Because the AND test passed, only one endpoint carries the chosen bit. The two
            // coordinates on that axis therefore differ, and each division below is defined.
            if ((codeOut & 8) > 0)
            {
                x = x1 + (x2 - x1) * (clipBox.Max.Y - y1) / (y2 - y1);
                y = clipBox.Max.Y;
            }
            else if ((codeOut & 4) > 0)
            {
                x = x1 + (x2 - x1) * (clipBox.Min.Y - y1) / (y2 - y1);
                y = clipBox.Min.Y;
            }
            else if ((codeOut & 2) > 0)
            {
                y = y1 + (y2 - y1) * (clipBox.Max.X - x1) / (x2 - x1);
                x = clipBox.Max.X;
            }
            else if ((codeOut & 1) > 0)
            {
                y = y1 + (y2 - y1) * ((clipBox.Min.X - x1) / (x2 - x1));
                x = clipBox.Min.X;
            }
            if (codeOut == code1)
            {
                x1 = x;
                y1 = y;
                code1 = computeOutCode(x1, y1, clipBox);
            }
            else
            {
                x2 = x;
                y2 = y;
                code2 = computeOutCode(x2, y2, clipBox);
            }
        }
        return accepted;
    }


    /// <summary>
    /// Bit 1 means left, 2 right, 4 below and 8 above. At most one horizontal and one vertical bit
    /// is set. Points lying exactly on an edge count as inside.
    /// </summary>
    private static int computeOutCode(double x, double y, BoundingBox clipBox)
    {
        int code = 0;
        if (x < clipBox.Min.X)
        {
            code |= 1;
        }
        else if (x > clipBox.Max.X)
        {
            code |= 2;
        }
        if (y < clipBox.Min.Y)
        {
            code |= 4;
        }
        else if (y > clipBox.Max.Y)
        {
            code |= 8;
        }
        return code;
    }


    /// <summary>
    /// With zero Z, the Z of each cross product is the 2D cross product. The point is inside when
    /// all three share a sign, for either winding. Points on an edge or vertex give zero and count
    /// as outside. For triangle (0,0),(4,0),(0,4) and point (1,1), the Z values are 4, 8 and 4, so
    /// the point is inside.
    /// </summary>
    private static bool isInsideTriangle(List<Vector2> triangle, Vector2 point)
    {
        Vector32 a = Vector32.Zero();
        a.XY = triangle[0];
        Vector32 b = Vector32.Zero();
        b.XY = triangle[1];
        Vector32 c = Vector32.Zero();
        c.XY = triangle[2];
        Vector32 p = Vector32.Zero();
        p.XY = point;
        Vector32 ab = b - a;
        Vector32 bc = c - b;
        Vector32 ca = a - c;
        Vector32 ap = p - a;
        Vector32 bp = p - b;
        Vector32 cp = p - c;
        Vector32 crossA = Vector32.Cross(ab, ap);
        Vector32 crossB = Vector32.Cross(bc, bp);
        Vector32 crossC = Vector32.Cross(ca, cp);
        return crossA.Z > 0d && crossB.Z > 0d && crossC.Z > 0d || crossA.Z < 0d && crossB.Z < 0d && crossC.Z < 0d;
    }
}
