/*
 * Tests a sphere (center and radius) for overlap with a line segment and with an axis-aligned box.
 */
using System;

internal struct BoundingSphere
{
    public Vector3 Center;

    public float Radius;

    /// <summary>
    /// Determines whether the segment between two points intersects this sphere.
    /// </summary>
    /// <param name="start">Start of the segment.</param>
    /// <param name="end">End of the segment.</param>
    /// <returns>Boolean value indicating intersection</returns>
    public bool IntersectsSegment(Vector3 start, Vector3 end)
    {
        var rayToCircleOriginDirection = Center - start;

        // Distance along the unit segment direction to the point nearest the center; the next line
        // gives the squared distance from the center to the whole line.
        var closestDotProduction = rayToCircleOriginDirection.Dot(Vector3.Normalized(end - start));
        var dotSelfWithNegDotClosestDotProduct = rayToCircleOriginDirection.Dot(rayToCircleOriginDirection) - closestDotProduction * closestDotProduction;
        var quadtradic = Radius * Radius - dotSelfWithNegDotClosestDotProduct;

        // Negative means even the infinite line misses the sphere.
        if (quadtradic < 0)
        {
            return false;
        }

        var sqrt = (float)Math.Sqrt(quadtradic);

        var root1 = closestDotProduction - sqrt;
        var root2 = closestDotProduction + sqrt;

        // The entry point root1 and exit point root2 must overlap the range (0, segment length).
        // Example: center at the origin, radius 1, segment from (-5,0,0) to (5,0,0) gives roots 4
        // and 6 and a length of 10, so the result is true.
        return root1 < start.Distance(end) && root2 > 0f;
    }

    public bool IntersectsBox(BoundingBox2 box)
    {
        var rayMin = box.Min;
        var rayMax = box.Max;

        var radius = Radius;
        var position = Center.ToDoubleVector3();
        var rayToCircle = position;

        Func<double, double> square = (x) => x * x;

        // Starts from the squared radius and subtracts, for each axis, the squared gap from the
        // center to the box; an axis adds nothing when the center lies inside that axis's range.
        double squaredDistance = (radius * radius);

        if (rayToCircle.X < rayMin.X)
        {
            squaredDistance -= square(rayToCircle.X - rayMin.X);
        }
        else if (rayToCircle.X > rayMax.X)
        {
            squaredDistance -= square(rayToCircle.X - rayMax.X);
        }

        if (rayToCircle.Y < rayMin.Y)
        {
            squaredDistance -= square(rayToCircle.Y - rayMin.Y);
        }
        else if (rayToCircle.Y > rayMax.Y)
        {
            squaredDistance -= square(rayToCircle.Y - rayMax.Y);
        }

        if (rayToCircle.Z < rayMin.Z)
        {
            squaredDistance -= square(rayToCircle.Z - rayMin.Z);
        }
        else if (rayToCircle.Z > rayMax.Z)
        {
            squaredDistance -= square(rayToCircle.Z - rayMax.Z);
        }

        // The test is strictly greater than zero, so a box that only touches the surface returns
        // false.
        return squaredDistance > 0;
    }
}
