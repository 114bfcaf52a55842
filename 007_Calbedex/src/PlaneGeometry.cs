/*
 * Plane and polygon geometry helpers that treat a LineEquation as the plane n·p = Offset, with n
 * from GetNormal. ComputeIntersectionPoint solves three planes at once, and IntersectLinePlane
 * finds where a ray meets one plane. ClipPolygon uses IntersectLinePlane to keep the part of a
 * polygon that lies below a plane.
 */
using System;
using System.Collections.Generic;

internal sealed class PlaneGeometry
{
    public static bool ComputeIntersectionPoint(LineEquation first, LineEquation second, LineEquation third, out Vector32 result)
    {
        // Computes (d1(n2×n3) + d2(n3×n1) + d3(n1×n2)) / (n1·(n2×n3)). A denominator within 1e-05
        // of zero means the normals are nearly linearly dependent, so there is no single point.
        // For example, the planes x=1, y=2 and z=3 with unit axis normals give a denominator of 1
        // and the point (1,2,3).
        double epsilon = 1e-05;
        result = default(Vector32);
        Vector32 cross = Vector32.Cross(second.GetNormal(), third.GetNormal());
        double denominator = Vector32.Dot(first.GetNormal(), cross);
        if (Math.Abs(denominator) <= epsilon)
        {
            return false;
        }
        denominator = 1d / denominator;
        result.X = first.Offset * cross.X * denominator;
        result.Y = first.Offset * cross.Y * denominator;
        result.Z = first.Offset * cross.Z * denominator;
        Vector32.Cross(third.GetNormal(), first.GetNormal(), ref cross);
        result.X += second.Offset * cross.X * denominator;
        result.Y += second.Offset * cross.Y * denominator;
        result.Z += second.Offset * cross.Z * denominator;
        Vector32.Cross(first.GetNormal(), second.GetNormal(), ref cross);
        result.X += third.Offset * cross.X * denominator;
        result.Y += third.Offset * cross.Y * denominator;
        result.Z += third.Offset * cross.Z * denominator;
        return true;
    }

    public static bool IntersectLinePlane(Vector32 direction, Vector32 origin, LineEquation plane, out Vector32 result)
    {
        double denominator = Vector32.Dot(direction, plane.GetNormal());
        if (Math.Abs(denominator) <= 1e-05)
        {
            result = default(Vector32);
            return false;
        }
        // The distance is measured in units of the direction vector. For example, origin (0,0,0),
        // direction (0,0,1) and a plane with normal (0,0,1) and Offset 5 give a distance of 5 and
        // the point (0,0,5).
        double distance = (plane.Offset - origin.Dot(plane.GetNormal())) / denominator;
        result = origin + direction * distance;
        return true;
    }

    public static List<Vector32> ClipPolygon(List<Vector32> polygon, LineEquation plane)
    {
        List<Vector32> clipped = new List<Vector32>();
        for (int i = 0; i < polygon.Count; i++)
        {
            Vector32 current = polygon[i];
            Vector32 next = polygon[(i + 1) % polygon.Count];
            Vector32 direction = next - current;
            direction.Normalize();
            Vector32 normal = plane.GetNormal();
            double currentDistance = normal.Dot(current);
            normal = plane.GetNormal();
            double nextDistance = normal.Dot(next);
            Vector32 intersection;
            // A vertex with n·p below Offset is kept, and a point exactly on the plane counts as
            // outside. An inside-to-inside edge adds next, inside-to-outside adds the crossing,
            // outside-to-inside adds the crossing and then next, and outside-to-outside adds
            // nothing. An empty polygon yields an empty list.
            if (currentDistance < plane.Offset)
            {
                if (nextDistance < plane.Offset)
                {
                    clipped.Add(next);
                }
                else if (IntersectLinePlane(direction, current, plane, out intersection))
                {
                    clipped.Add(intersection);
                }
            }
            else if (nextDistance < plane.Offset)
            {
                if (IntersectLinePlane(direction, current, plane, out intersection))
                {
                    clipped.Add(intersection);
                }
                clipped.Add(next);
            }
        }
        return clipped;
    }
}
