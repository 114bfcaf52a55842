using System;
using System.Collections.Generic;

internal sealed class PlaneMath
{
    /// <summary>
    /// Calculate the intersection point between three planes, assuming that the planes are not parallel.
    /// </summary>
    public static bool IntersectPlanes(PlaneDefinition p0, PlaneDefinition p1, PlaneDefinition p2, out Vector3 point)
    {
        // 3 Equations:
        // p0.x * x + p0.y * y + p0.z * z = p0.d
        // p1.x * x + p1.y * y + p1.z * z = p1.d
        // p2.x * x + p2.y * y + p2.z * z = p2.d
        point = default(Vector3);
        // Solves n·x = Offset for all three planes by Cramer's rule: x = (d0(n1×n2) + d1(n2×n0) +
        // d2(n0×n1)) / det.
        var p1p2 = Vector3.Cross(p1.Normal(), p2.Normal());
        var det = Vector3.Dot(p0.Normal(), p1p2);
        // A near-zero determinant means at least two normals are dependent, so there is no single
        // point.
        if (Math.Abs(det) <= 0.00001) return false;
        det = 1 / det;
        point.X = p0.Offset * p1p2.X * det;
        point.Y = p0.Offset * p1p2.Y * det;
        point.Z = p0.Offset * p1p2.Z * det;

        // Reuses p1p2 as scratch storage. Its first value has already been consumed above.
        Vector3.Cross(p2.Normal(), p0.Normal(), ref p1p2);
        point.X += p1.Offset * p1p2.X * det;
        point.Y += p1.Offset * p1p2.Y * det;
        point.Z += p1.Offset * p1p2.Z * det;

        Vector3.Cross(p0.Normal(), p1.Normal(), ref p1p2);
        point.X += p2.Offset * p1p2.X * det;
        point.Y += p2.Offset * p1p2.Y * det;
        point.Z += p2.Offset * p1p2.Z * det;

        return true;
    }

    public static bool IntersectLinePlane(Vector3 rayDirection, Vector3 rayOrigin, PlaneDefinition p, out Vector3 point)
    {
        // A near-zero value means the line is parallel to the plane.
        var t = Vector3.Dot(rayDirection, p.Normal());
        if (Math.Abs(t) <= 0.00001)
        {
            point = default(Vector3);
            return false;
        }
        // t is in units of rayDirection's length. With a unit direction it is the distance from
        // the origin.
        t = (p.Offset - rayOrigin.Dot(p.Normal())) / t;
        point = rayOrigin + rayDirection * t;
        return true;
    }

    /// <summary>
    /// Intersects a convex planar polygon with a plane.
    /// </summary>
    /// <param name="input">A convex polygon specified as a list of points.</param>
    public static List<Vector3> ClipPolygon(List<Vector3> input, PlaneDefinition p)
    {
        var output = new List<Vector3>();
        // Keeps the side where n·v < Offset, so points exactly on the plane count as outside.
        // Empty input yields an empty list.
        for (int index = 0; index < input.Count; index++)
        {
            var vertex = input[index];
            var edgeStart = input[(index + 1) % input.Count];
            var edgeDelta = edgeStart - vertex;
            edgeDelta.Normalize();

            var dsStart = p.Normal().Dot(vertex);
            var dsEnd = p.Normal().Dot(edgeStart);

            if (dsStart < p.Offset && dsEnd < p.Offset)
            {
                // in-in
                output.Add(edgeStart);
            }
            else if (dsStart < p.Offset && dsEnd >= p.Offset)
            {
                // in-out
                if (IntersectLinePlane(edgeDelta, vertex, p, out var p2)) output.Add(p2);
            }
            else if (dsStart >= p.Offset && dsEnd < p.Offset)
            {
                // out-in
                if (IntersectLinePlane(edgeDelta, vertex, p, out var p2)) output.Add(p2);
                // Each step emits points ending at edgeStart, so the output starts at input[1],
                // not input[0].
                output.Add(edgeStart);
            }
        }
        return output;
    }
}
