using System;

/// <summary>
/// Represents a sphere.
/// </summary>
internal struct Sphere
{
    /// <summary>
    /// Position of the center of the sphere.
    /// </summary>
    public Vector3 Center;

    /// <summary>
    /// Radius of the sphere.
    /// </summary>
    public float Radius;

    /// <summary>
    /// Implements the segment-sphere intersection algorithm.
    /// </summary>
    /// <param name="segmentStart">Segment's start.</param>
    /// <param name="segmentEnd">Segment's end.</param>
    /// <returns>True if the segment intersects the sphere, otherwise false.</returns>
    public bool IntersectsSegment(Vector3 segmentStart, Vector3 segmentEnd)
    {
        var center = this.Center - segmentStart;
        // Distance from the start to the center's projection onto the segment direction; a
        // zero-length segment normalizes a zero vector.
        var centerDotRayDir = center.Dot(Vector3.Normalized(segmentEnd - segmentStart));
        var centerDotCenter = center.Dot(center) - (centerDotRayDir * centerDotRayDir);
        // The squared half-chord: squared radius minus squared distance from center to the line.
        // Negative means the line misses the sphere.
        var radiusSquared = this.Radius * this.Radius - centerDotCenter;

        if (radiusSquared < 0.0f)
        {
            return false;
        }

        var doubleCenterRayLen = (float)Math.Sqrt(radiusSquared);
        var t0 = centerDotRayDir - doubleCenterRayLen;
        var t1 = centerDotRayDir + doubleCenterRayLen;
        // Overlap only if the chord interval 0..segment length intersects t0..t1. For example
        // center 5 on the axis with radius 1 gives 4 to 6, which a length 3 segment misses.
        return t0 < segmentStart.Distance(segmentEnd) && t1 > 0.0f;
    }

    /// <summary>
    /// Determines if the sphere overlaps a box.
    /// </summary>
    /// <param name="box">The box to check.</param>
    /// <returns>True if they overlap, otherwise false.</returns>
    public bool IntersectsBox(Box3D box)
    {
        // Squared distance from the center to the nearest box point is subtracted axis by axis;
        // axes where the center is inside the box add nothing.
        var min = box.svm;
        var max = box.svn;
        var sphereCenter = this.Center.ToVector3d();
        Func<double, double> square = value => value * value;

        // Get the squared radius of the sphere.
        double radiusSquared = this.Radius * this.Radius;

        // Distance between the sphere's center and box's boundaries.
        if (sphereCenter.X < min.X)
        {
            radiusSquared -= square(sphereCenter.X - min.X);
        }
        else if (sphereCenter.X > max.X)
        {
            radiusSquared -= square(sphereCenter.X - max.X);
        }

        if (sphereCenter.Y < min.Y)
        {
            radiusSquared -= square(sphereCenter.Y - min.Y);
        }
        else if (sphereCenter.Y > max.Y)
        {
            radiusSquared -= square(sphereCenter.Y - max.Y);
        }

        if (sphereCenter.Z < min.Z)
        {
            radiusSquared -= square(sphereCenter.Z - min.Z);
        }
        else if (sphereCenter.Z > max.Z)
        {
            radiusSquared -= square(sphereCenter.Z - max.Z);
        }

        // If the squared radius is bigger than the squared sum of distances, there's an overlap.
        return radiusSquared > 0;
    }
}
