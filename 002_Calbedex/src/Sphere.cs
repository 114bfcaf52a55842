/*
 * Sphere tests whether a sphere touches a line segment or an axis-aligned box. The segment test
 * solves for where the segment's line meets the sphere, and the box test uses the squared distance
 * from the centre to the box.
 */
using System;
using Autodesk.Revit.DB;

internal struct Sphere
{
    public Vector32 Center;

    public float Radius;

    public bool IntersectsSegment(Vector32 vertex1, Vector32 vertex2)
    {
        Vector32 value = Center - vertex1;
        // Projects the centre offset onto the unit segment direction, giving the distance along
        // the line to the point nearest the centre.
        float num = value.Dot(Vector32.Normalize(vertex2 - vertex1));
        float num2 = value.Dot(value) - num * num;
        // Radius squared minus the squared perpendicular distance; a negative value means the
        // whole line misses the sphere.
        float num3 = Radius * Radius - num2;
        if (num3 < 0f)
        {
            return false;
        }
        float num4 = (float)Math.Sqrt(num3);
        float num5 = num - num4;
        float num6 = num + num4;
        // Entry and exit distances must overlap [0, length]. Example: centre at the origin, radius
        // 1, segment (-2,0,0) to (2,0,0) gives num 2, entry 1 and exit 3, which is inside length
        // 4, so it hits.
        return num5 < vertex1.DistanceTo(vertex2) && num6 > 0f;
    }

    public bool IntersectsBox(BoundingBox2 bbox)
    {
        Vector3 p = bbox.Min;
        Vector3 p2 = bbox.Max;
        float num = Radius;
        Vector3 p3 = Center.ToVector3();
        Func<double, double> func = (double d) => d * d;
        // Starts from radius squared and subtracts the squared gap on each axis where the centre
        // lies outside the box's range.
        double num2 = num * num;
        if (p3.X < p.X)
        {
            num2 -= func(p3.X - p.X);
        }
        else if (p3.X > p2.X)
        {
            num2 -= func(p3.X - p2.X);
        }

        if (p3.Y < p.Y)
        {
            num2 -= func(p3.Y - p.Y);
        }
        else if (p3.Y > p2.Y)
        {
            num2 -= func(p3.Y - p2.Y);
        }

        if (p3.Z < p.Z)
        {
            num2 -= func(p3.Z - p.Z);
        }
        else if (p3.Z > p2.Z)
        {
            num2 -= func(p3.Z - p2.Z);
        }

        // The comparison is strict, so a sphere that only touches the box surface does not count
        // as intersecting.
        return num2 > 0.0;
    }
}
