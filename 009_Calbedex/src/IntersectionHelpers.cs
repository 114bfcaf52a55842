using System.Collections.Generic;
using Math = System.Math;

internal sealed class IntersectionHelpers
{
    /// <summary>
    /// Finds the point shared by three planes n·p = offset as the sum of offset times the cross
    /// product of the other two normals, divided by n1·(n2×n3).
    /// </summary>
    public static bool TryIntersectTriangle(Plane2 first, Plane2 second, Plane2 third, out Vector32 point)
    {
        const double epsilon = 1e-05;
        point = default(Vector32);

        Vector32 cross = Vector32.Cross(second.GetNormal(), third.GetNormal());
        double denominator = Vector32.Dot(first.GetNormal(), cross);
        // Near-zero triple product means two planes are parallel or all three share a line, so no
        // single point exists.
        if (Math.Abs(denominator) <= epsilon)
            return false;

        double scale = 1d / denominator;
        point.X = first.offset * cross.X * scale;
        point.Y = first.offset * cross.Y * scale;
        point.Z = first.offset * cross.Z * scale;

        Vector32.Cross(third.GetNormal(), first.GetNormal(), ref cross);
        point.X += second.offset * cross.X * scale;
        point.Y += second.offset * cross.Y * scale;
        point.Z += second.offset * cross.Z * scale;

        Vector32.Cross(first.GetNormal(), second.GetNormal(), ref cross);
        point.X += third.offset * cross.X * scale;
        point.Y += third.offset * cross.Y * scale;
        point.Z += third.offset * cross.Z * scale;

        return true;
    }

    /// <summary>
    /// Solves for t in n·(origin + t·direction) = offset.
    /// </summary>
    public static bool TryIntersectLinePlane(Vector32 direction, Vector32 origin, Plane2 plane, out Vector32 point)
    {
        double denominator = Vector32.Dot(direction, plane.GetNormal());
        // A direction almost perpendicular to the normal is treated as parallel, with no
        // intersection.
        if (Math.Abs(denominator) <= 1e-05)
        {
            point = default(Vector32);
            return false;
        }

        // For example, with the plane z = 5, origin z = 1 and direction (0,0,1), t = (5 − 1) / 1 =
        // 4.
        double distance = (plane.offset - origin.Dot(plane.GetNormal())) / denominator;
        point = origin + direction * distance;
        return true;
    }

    /// <summary>
    /// Keeps the part of the polygon with n·p below the offset, looking at each edge from current
    /// to next, with the last vertex wrapping back to the first.
    /// </summary>
    public static List<Vector32> ClipPolygonByPlane(List<Vector32> polygon, Plane2 plane)
    {
        var clipped = new List<Vector32>();
        for (int index = 0; index < polygon.Count; index++)
        {
            Vector32 current = polygon[index];
            Vector32 next = polygon[(index + 1) % polygon.Count];
            // Normalizing does not change the hit point, because the distance is solved along the
            // same direction.
            Vector32 direction = next - current;
            direction.Normalize();

            double currentDistance = plane.GetNormal().Dot(current);
            double nextDistance = plane.GetNormal().Dot(next);

            Vector32 intersection;
            if (currentDistance < plane.offset)
            {
                if (nextDistance < plane.offset)
                {
                    // While both ends stay inside, only the end point is added, so each vertex is
                    // added once.
                    clipped.Add(next);
                }
                else if (TryIntersectLinePlane(direction, current, plane, out intersection))
                {
                    clipped.Add(intersection);
                }
            }
            else if (nextDistance < plane.offset)
            {
                // When an edge leaves the outside, the crossing point is added first and then the
                // inside end.
                if (TryIntersectLinePlane(direction, current, plane, out intersection))
                {
                    clipped.Add(intersection);
                }
                clipped.Add(next);
            }
        }
        return clipped;
    }
}
