/*
 * Tests a sphere, given by Center and Radius, for overlap with a line segment and with an
 * axis-aligned box.
 */
using System;

/// <summary>
/// A bounding sphere with a center in (x, y, z) and a radius.
/// </summary>
internal struct SphereCollider
{
    public Vec3 Center;
    public float Radius;

    public bool IntersectsSegment(Vec3 start, Vec3 end)
    {
        // Project the vector to the center onto the unit direction of the segment.
        var toCenter = Center - start;
        float projection = toCenter.Dot(Vec3.Normalized(end - start));
        // This is the squared distance from the center to the infinite line through the segment,
        // and a negative discr means the line misses the sphere.
        float distanceSquared = toCenter.Dot(toCenter) - projection * projection;
        var discr = Radius * Radius - distanceSquared;
        if (discr < 0f) return false;
        var sqrtDiscr = (float)Math.Sqrt(discr);

        var t1 = projection - sqrtDiscr;
        var t2 = projection + sqrtDiscr;

        // t1 and t2 are where the line enters and leaves the sphere, measured from start. For
        // example, a center at the origin with radius 1, start (-3,0,0) and end (-2,0,0) give t1 2
        // and length 1, so the result is false.
        return t1 < start.Distance(end) && t2 > 0f;
    }

    public bool IntersectsBox(BoundingBox box)
    {
        Vector3 min = box.Min;
        Vector3 max = box.Max;
        float radius = Radius;
        Vector3 center = Center.ToDoubleVector();
        Func<double, double> square = (id) => (id * id);

        float radiusSquared = radius * radius;

        // Subtracts the squared gap to the box on each axis where the center lies outside it. With
        // box (0,0,0)-(1,1,1), center (3,0.5,0.5) and radius 2 this gives 4-4=0, so a touching
        // sphere is no hit.
        double innerSquaredMain = radiusSquared;
        // X
        if (center.X < min.X)
        {
            innerSquaredMain -= square(center.X - min.X);
        }
        else if (center.X > max.X)
        {
            innerSquaredMain -= square(center.X - max.X);
        }
        // Y
        if (center.Y < min.Y)
        {
            innerSquaredMain -= square(center.Y - min.Y);
        }
        else if (center.Y > max.Y)
        {
            innerSquaredMain -= square(center.Y - max.Y);
        }
        // Z
        if (center.Z < min.Z)
        {
            innerSquaredMain -= square(center.Z - min.Z);
        }
        else if (center.Z > max.Z)
        {
            innerSquaredMain -= square(center.Z - max.Z);
        }
        return innerSquaredMain > 0;
    }
}
