using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// To hold the filters.
/// </summary>
internal static class ShapeLoader
{
    /// <summary>
    /// Loads shapes from a drawing file, according to a layer export list.
    /// </summary>
    /// <param name="sourcePdfPath">Source Pdf path.</param>
    /// <param name="layers">Layers loaded in the source Pdf.</param>
    /// <param name="layerExportList">List of layers to export.</param>
    /// <param name="shouldImportTexts">Determines if texts should be imported.</param>
    /// <returns>Loaded paths.</returns>
    public static List<ElementBase> LoadShapes(string sourcePdfPath, out List<DrawingConverter.PageMarker> layers, Dictionary<string, string[]> layerExportList, bool shouldImportTexts)
    {
        // Fails early with the path in the message instead of deeper inside the loader.
        if (!File.Exists(sourcePdfPath))
        {
            throw new FileNotFoundException(ResourceStringLoader.LookupString(1372519501) + sourcePdfPath);
        }

        // A null export list is treated as an empty filter rather than passed on.
        if (layerExportList == null)
        {
            layerExportList = new Dictionary<string, string[]>();
        }

        var pdfUnderlay = DrawingConverter.LoadDrawingPagesWithFilter(sourcePdfPath, false, false, true, true, layerExportList, shouldImportTexts, null);
        // Only the first loaded page is used; markers and entities of other pages are dropped.
        layers = pdfUnderlay[0].Markers;
        return pdfUnderlay[0].Entities;
    }

    /// <summary>
    /// Cleans shapes for plan export.
    /// </summary>
    /// <param name="shapes">Shapes to filter.</param>
    /// <param name="frame">Frame to filter shapes in.</param>
    /// <returns>Filtered shapes.</returns>
    public static List<ElementBase> ExpandShapes(List<ElementBase> shapes, BoundingBox2 frame)
    {
        var result = new List<ElementBase>();

        foreach (var shape in shapes)
        {
            // One shape may turn into zero or several pieces, so results are added as ranges.
            var newShapes = ClipShape(shape, frame);
            result.AddRange(newShapes);
        }

        return result;
    }

    /// <summary>
    /// Clips the input shape according to a frame, to be used for Plans.
    /// </summary>
    /// <param name="shape">The shape to filter.</param>
    /// <param name="frame">The frame to filter the shape in.</param>
    /// <returns>Shapes.</returns>
    private static List<ElementBase> ClipShape(ElementBase shape, BoundingBox2 frame)
    {
        var result = new List<ElementBase>();

        // Shape types not listed here yield an empty list and so drop out of the result.
        if (shape is ArcShape arc)
        {
            result.AddRange(ClipArc(arc, frame));
        }
        else if (shape is LineSegment line)
        {
            result.AddRange(ClipLine(line, frame));
        }
        else if (shape is PathShape path)
        {
            result.AddRange(ClipPath(path, frame));
        }
        else if (shape is PathLabel label)
        {
            result.AddRange(ClipLabel(label, frame));
        }
        else if (shape is CompositeNode blockInstance)
        {
            result.AddRange(ClipComposite(blockInstance, frame));
        }
        else if (shape is EllipticalArc ellipticalArc)
        {
            result.AddRange(ClipEllipticalArc(ellipticalArc, frame));
        }

        return result;
    }

    /// <summary>
    /// Cleans an arc for Plans.
    /// </summary>
    /// <param name="arc">Arc to be filtered.</param>
    /// <param name="frameFilter">Frame used to filter the arc.</param>
    /// <returns>Filtered arc as shapes.</returns>
    private static List<ElementBase> ClipArc(ArcShape arc, BoundingBox2 frameFilter)
    {
        var intersections = new List<Tuple<double, Vector2>>();
        var reference = new Vector2D(1d, 0d);

        foreach (var point in Intersector.IntersectEdges(frameFilter, arc))
        {
            var direction = new Vector2D(point.X - arc.Center.X, point.Y - arc.Center.Y);
            direction.Normalize();
            // Angles are normalized into 0 to 360 so they compare with the start and end angles.
            // For example an angle of -90 becomes 270.
            intersections.Add(new Tuple<double, Vector2>((Vector2D.AngleBetween(reference, direction) + 360d) % 360d, point));
        }

        var startDirection = new Vector2D(arc.StartPoint.X - arc.Center.X, arc.StartPoint.Y - arc.Center.Y);
        startDirection.Normalize();

        var endDirection = new Vector2D(arc.ssl.X - arc.Center.X, arc.ssl.Y - arc.Center.Y);
        endDirection.Normalize();

        var startAngle = (Vector2D.AngleBetween(reference, startDirection) + 360d) % 360d;
        var endAngle = (Vector2D.AngleBetween(reference, endDirection) + 360d) % 360d;

        // Unwraps an arc crossing 0 degrees, e.g. start 300 and end 30 becomes 300 to 390.
        // Intersection angles below the start are unwrapped too, so a hit at 10 degrees becomes 370.
        if (endAngle < startAngle)
        {
            endAngle += 360d;
            intersections = intersections.Select(e1 => e1.Item1 < startAngle ? new Tuple<double, Vector2>(e1.Item1 + 360d, e1.Item2) : e1).ToList();
        }

        var intersectionsInArcFilter = intersections
            .Where(e1 => e1.Item1 >= startAngle && e1.Item1 <= endAngle)
            .OrderBy(e0 => e0.Item1)
            .ToList();

        // An end point inside the frame opens or closes an inside run just like a boundary
        // crossing.
        if (frameFilter.Contains(arc.StartPoint))
        {
            intersectionsInArcFilter.Insert(0, new Tuple<double, Vector2>(startAngle, arc.StartPoint));
        }

        if (frameFilter.Contains(arc.ssl))
        {
            intersectionsInArcFilter.Add(new Tuple<double, Vector2>(endAngle, arc.ssl));
        }

        var results = new List<ElementBase>();
        // Consecutive pairs are taken as inside spans; an odd trailing point is dropped.
        for (int i = 0; i + 1 < intersectionsInArcFilter.Count; i += 2)
        {
            results.Add(new ArcShape(intersectionsInArcFilter[i].Item2, intersectionsInArcFilter[i + 1].Item2, arc.Center, arc.depth, arc.index));
        }

        return results;
    }

    /// <summary>
    /// Cleans a line for Plans.
    /// </summary>
    /// <param name="line">Line to be cleaned.</param>
    /// <param name="frameFilter">Frame used to clean the Line.</param>
    /// <returns>Filtered line as shapes.</returns>
    private static List<ElementBase> ClipLine(LineSegment line, BoundingBox2 frameFilter)
    {
        var result = new List<ElementBase>();
        // Works on a copy so the input line is left unchanged.
        var intersectedLine = new LineSegment(line.Start, line.End, line.depth, line.index);
        var intersections = Intersector.IntersectEdges(frameFilter, line);
        if (frameFilter.Contains(line.Start))
        {
            if (!frameFilter.Contains(line.End))
            {
                // With start inside, the end is only trimmed if exactly one crossing is found;
                // otherwise the whole line is kept.
                if (intersections.Count == 1)
                {
                    intersectedLine.End = intersections[0];
                }
            }

            result.Add(intersectedLine);
        }
        else if (frameFilter.Contains(line.End) && intersections.Count == 1)
        {
            intersectedLine.Start = intersections[0];
            result.Add(intersectedLine);
        }
        else if (intersections.Count == 2)
        {
            intersectedLine.Start = intersections[0];
            intersectedLine.End = intersections[1];
            result.Add(intersectedLine);
        }

        return result;
    }

    /// <summary>
    /// Cleans a polyline for plans.
    /// </summary>
    /// <param name="polyline">Polyline to be cleaned.</param>
    /// <param name="frame">Frame to clean polyline in.</param>
    /// <returns>Filtered polyline.</returns>
    private static List<ElementBase> ClipPath(PathShape polyline, BoundingBox2 frame)
    {
        var filteredPolyline = new PathShape(polyline.depth, polyline.Colour, polyline.Thickness, polyline.index, polyline.Payload, false);
        // Edges hold index pairs; the bound stops an odd trailing index from being read.
        for (int i = 0; i < polyline.Edges.Count - 1; i += 2)
        {
            var vecA = polyline.Points[polyline.Edges[i]];
            var vecB = polyline.Points[polyline.Edges[i + 1]];

            double vax2 = vecA.X;
            double vbx2 = vecB.X;

            double vay1 = vecA.Y;
            double vby1 = vecB.Y;
            bool intersected = ClipSegment(ref vax2, ref vay1, ref vbx2, ref vby1, frame);

            // If the line is intersected - it is  within the frame.
            if (intersected)
            {
                var pointA = new Vector2(vax2, vay1);
                // Reuses the last point when a clipped edge continues the previous one, so chained
                // edges share vertices.
                if (filteredPolyline.Points.Count == 0 || filteredPolyline.Points.Last() != pointA)
                {
                    filteredPolyline.Points.Add(pointA);
                }

                filteredPolyline.Points.Add(new Vector2(vbx2, vby1));

                // The new edge points at the last two added points, which are this edge's clipped
                // ends even when pointA was reused.
                filteredPolyline.Edges.Add(filteredPolyline.Points.Count - 2);
                filteredPolyline.Edges.Add(filteredPolyline.Points.Count - 1);
            }
        }

        // If a Polyline contains at least 3 points (1 triangle face), it is a BREP.
        if (polyline.Triangles.Count > 2)
        {
            // The four frame corners, given as min, max and the two mixed corners.
            var frameBoundaries = new List<Vector2>()
            {
                frame.lww,
                frame.lwx,
                new Vector2(frame.lww.X, frame.lwx.Y),
                new Vector2(frame.lwx.X, frame.lww.Y),
            };

            // Create the new BREP's faces.
            var brepFaces = new List<List<Vector2>>();
            // The bound reads up to i + 2, so the list is assumed to hold whole triples.
            for (int i = 0; i < polyline.Triangles.Count - 1; i += 3)
            {
                var vecA = polyline.Points[polyline.Triangles[i]];
                var vecB = polyline.Points[polyline.Triangles[i + 1]];
                var vecC = polyline.Points[polyline.Triangles[i + 2]];
                var faceVertices = new List<Vector2>() { vecA, vecB, vecC };

                // The set drops repeated clipped vertices but gives no order guarantee for the
                // face outline.
                var newFaceVertices = new HashSet<Vector2>();
                for (int vertex = 0; vertex < 3; vertex++)
                {
                    // Clip all current face vertices.
                    int indexA = vertex;
                    int indexB = vertex == 2 ? 0 : vertex + 1;
                    var currentVecA = faceVertices[indexA];
                    var currentVecB = faceVertices[indexB];

                    double vax2 = currentVecA.X;
                    double vay1 = currentVecA.Y;

                    double vbx2 = currentVecB.X;
                    double vby1 = currentVecB.Y;
                    bool intersected = ClipSegment(ref vax2, ref vay1, ref vbx2, ref vby1, frame);

                    // If the line is intersected - it is  within the frame.
                    if (intersected)
                    {
                        var pointA = new Vector2(vax2, vay1);
                        if (newFaceVertices.Count == 0 || newFaceVertices.Last() != pointA)
                        {
                            newFaceVertices.Add(pointA);
                        }

                        newFaceVertices.Add(new Vector2(vbx2, vby1));
                    }
                }

                // Add the remaining frame vertices contained within the current face.
                foreach (var frameVertex in frameBoundaries)
                {
                    // Frame corners inside the triangle are added because clipping the edges alone
                    // misses where the frame cuts a corner out of the face.
                    if (IsPointInFace(faceVertices, frameVertex))
                    {
                        newFaceVertices.Add(frameVertex);
                    }
                }

                // Fewer than three distinct points cannot make a face, so the triangle is dropped.
                if (newFaceVertices.Count > 2)
                {
                    double centreX = newFaceVertices.Average(p => p.X);
                    double centreY = newFaceVertices.Average(p => p.Y);
                    brepFaces.Add(newFaceVertices.OrderBy(p => Math.Atan2(p.Y - centreY, p.X - centreX)).ToList());
                }
            }

            if (brepFaces.Count > 0)
            {
                filteredPolyline.AddContours(brepFaces, false, true);
            }
        }

        var resultants = new List<ElementBase>();
        if (filteredPolyline.Edges.Count > 0 || filteredPolyline.Triangles.Count > 0)
        {
            // A shape with a payload is returned whole, unclipped, once any part of it lies in the
            // frame.
            if (polyline.Payload != null)
            {
                resultants.Add(polyline as ElementBase);
            }
            else
            {
                resultants.Add(filteredPolyline as ElementBase);
            }
        }

        return resultants;
    }

    /// <summary>
    /// Cleans a label for plans.
    /// </summary>
    /// <param name="label">Label to be cleaned.</param>
    /// <param name="frame">Frame to clean label in.</param>
    /// <returns>Filtered label.</returns>
    private static List<ElementBase> ClipLabel(PathLabel label, BoundingBox2 frame)
    {
        // Starts from a zero-size box at the label position, which InitStyle then grows to the
        // label's extent.
        BoundingBox2 newFrame = new BoundingBox2(label.Position, label.Position);
        label.InitStyle(newFrame);

        List<ElementBase> returnVal = new List<ElementBase>();
        // A label is kept only when both corners of its extent are inside; a partly covered label
        // is dropped whole.
        if (frame.Contains(newFrame.lww) && frame.Contains(newFrame.lwx))
        {
            returnVal.Add(label);
        }

        return returnVal;
    }

    /// <summary>
    /// Cleans a block instance for plans.
    /// </summary>
    /// <param name="blockInstance">Block instance to clean.</param>
    /// <param name="frame">Frame to clean the block instance in.</param>
    /// <returns>Filtered block instance.</returns>
    private static List<ElementBase> ClipComposite(CompositeNode blockInstance, BoundingBox2 frame)
    {
        var cleanedShapes = new List<ElementBase>();
        foreach (var shape in blockInstance.children)
        {
            cleanedShapes.AddRange(ClipShape(shape, frame));
        }

        // A block is always returned, even if none of its children survive clipping.
        var filteredBlockInstance = new CompositeNode(cleanedShapes, blockInstance.depth, blockInstance.index);
        return new List<ElementBase> { filteredBlockInstance };
    }

    /// <summary>
    /// Cleans an elliptical arc for plans.
    /// </summary>
    /// <param name="mesh">The elliptical arc to clean.</param>
    /// <param name="frame">The frame to clean the elliptical arc in.</param>
    /// <returns>Filtered elliptical arc as lines.</returns>
    private static List<ElementBase> ClipEllipticalArc(EllipticalArc mesh, BoundingBox2 frame)
    {
        var lines = new List<Vector2>();
        var colors = new List<int>();

        // Get the lines that make up this shape.
        mesh.Collect(ref lines, ref colors, frame);

        // Convert these lines back into shapes.
        var result = new List<ElementBase>();
        // Collect fills points as start and end pairs; the color taken for each segment is the one
        // stored with its start point.
        for (int i = 0; i < lines.Count - 1; i += 2)
        {
            var l = new LineSegment(lines[i], lines[i + 1], colors[i], mesh.index);
            result.AddRange(ClipLine(l, frame));
        }

        return result;
    }

    /// <summary>
    /// Cohen-Sutherland clipping algorithm.
    /// </summary>
    /// <param name="x1">x component of start of line.</param>
    /// <param name="y1">y component of start of line.</param>
    /// <param name="x2">x component of end of line.</param>
    /// <param name="y2">y component of end of line.</param>
    /// <param name="frame">The boundaries to clip in.</param>
    /// <returns>True if intersected, otherwise false.</returns>
    private static bool ClipSegment(
        ref double x1,
        ref double y1,
        ref double x2,
        ref double y2,
        BoundingBox2 frame)
    {
        var code1 = ComputeOutCode(x1, y1, frame);
        var code2 = ComputeOutCode(x2, y2, frame);
        var accept = false;

        // Each pass moves one outside end onto a frame edge and codes it again, so the loop ends
        // once both ends are inside or both share an outside side.
        while (true)
        {
            // Both points completely inside box.
            if ((code1 | code2) == 0)
            {
                accept = true;
                break;
            }
            else if ((code1 & code2) > 0)
            {
                break;
            }
            else
            {
                double _xIntersect = 0, _yIntersect = 0;

                // Clips whichever end is outside; if both are, the start goes first.
                var _outCodeOut = code1 > 0 ? code1 : code2;

                // If outside top boundary, clip to top.
                if ((_outCodeOut & 8) > 0)
                {
                    // Only reached when the end is above and the other is not, so y2 - y1 is not
                    // zero here.
                    _xIntersect = x1 + ((x2 - x1) * (frame.lwx.Y - y1) / (y2 - y1));
                    _yIntersect = frame.lwx.Y;
                }

                // If outside bottom boundary, clip to bottom.
                else if ((_outCodeOut & 4) > 0)
                {
                    _xIntersect = x1 + ((x2 - x1) * ((frame.lww.Y) - y1) / (y2 - y1));
                    _yIntersect = frame.lww.Y;
                }

                // If above right boundary, clip to right.
                else if ((_outCodeOut & 2) > 0)
                {
                    _yIntersect = y1 + ((y2 - y1) * ((frame.lwx.X) - x1) / (x2 - x1));
                    _xIntersect = frame.lwx.X;
                }

                // If above left boundary, clip to left.
                else if ((_outCodeOut & 1) > 0)
                {
                    _yIntersect = y1 + ((y2 - y1) * (((frame.lww.X) - x1) / (x2 - x1)));
                    _xIntersect = frame.lww.X;
                }

                // Check which point to clip.
                if (_outCodeOut == code1)
                {
                    x1 = _xIntersect;
                    y1 = _yIntersect;
                    code1 = ComputeOutCode(x1, y1, frame);
                }
                else
                {
                    x2 = _xIntersect;
                    y2 = _yIntersect;
                    code2 = ComputeOutCode(x2, y2, frame);
                }
            }
        }

        return accept;
    }

    /// <summary>
    /// Sets the flags.
    /// </summary>
    /// <param name="x">Horizontal component.</param>
    /// <param name="y">Vertical component.</param>
    /// <param name="frame">The boundaries to be clipped in.</param>
    /// <returns>The flag.</returns>
    private static int ComputeOutCode(double x, double y, BoundingBox2 frame)
    {
        // Bits: 1 left, 2 right, 4 below, 8 above. A point left of and above the frame gets 9.
        var code = 0;

        if (x < frame.lww.X)
        {
            code |= 1;
        }
        else if (x > frame.lwx.X)
        {
            code |= 2;
        }

        if (y < frame.lww.Y)
        {
            code |= 4;
        }
        else if (y > frame.lwx.Y)
        {
            code |= 8;
        }

        return code;
    }

    /// <summary>
    /// Determines is a point is contained within a face.
    /// </summary>
    /// <param name="faceVertices">The boundaries.</param>
    /// <param name="point">The point to check.</param>
    /// <returns>True or false.</returns>
    private static bool IsPointInFace(List<Vector2> faceVertices, Vector2 point)
    {
        Vector32 vA = Vector32.Zero();
        vA.uro = faceVertices[0];
        Vector32 vB = Vector32.Zero();
        vB.uro = faceVertices[1];
        Vector32 vC = Vector32.Zero();
        vC.uro = faceVertices[2];
        Vector32 vPoint = Vector32.Zero();
        vPoint.uro = point;

        var ab = vB - vA;
        var bc = vC - vB;
        var ca = vA - vC;

        var apa = vPoint - vA;
        var apb = vPoint - vB;
        var apc = vPoint - vC;

        var cross1 = Vector32.Cross(ab, apa);
        var cross2 = Vector32.Cross(bc, apb);
        var cross3 = Vector32.Cross(ca, apc);

        // The point is inside only if all three cross products share a sign, which works for both
        // windings; points on an edge count as outside.
        return (cross1.Z > 0 && cross2.Z > 0 && cross3.Z > 0) ||
            (cross1.Z < 0 && cross2.Z < 0 && cross3.Z < 0);
    }
}
