/*
 * Represents a plane as a normal and an offset, so a point p lies on it when normal·p equals
 * Offset; it can be built from three points, flipped, and used to measure and project points.
 */
using System;

internal sealed class PlaneDefinition
{
    private Vector3 normal;

    public double Offset;

    public PlaneDefinition(Vector3 normal, double offset)
    {
        SetNormal(normal);
        Offset = offset;
    }

    public PlaneDefinition(Vector3 first, Vector3 second, Vector3 third)
    {
        // With first (0,0,0), second (1,0,0) and third (1,1,0), the cross of (0,1,0) and (-1,0,0)
        // is (0,0,1), so the normal points along +Z.
        Vector3 planeNormal = Vector3.Cross(third - second, first - second);
        if (planeNormal.LengthSquared() < 5E-323)
        {
            throw new Exception("Plane - A & B vectors are linearly dependent");
        }

        planeNormal.Normalize();
        SetNormal(planeNormal);
        Offset = 0.0;
        // Offset is zeroed first so Distance(second) yields normal·second, which puts second, and
        // with it all three points, on the plane.
        Offset = Distance(second);
    }

    public Vector3 Normal()
    {
        return normal;
    }

    public void SetNormal(Vector3 value)
    {
        normal = value;
    }

    public void Flip()
    {
        normal = -normal;
        Offset = 0.0 - Offset;
    }

    public double Distance(Vector3 point)
    {
        return normal.Dot(point) - Offset;
    }

    public double AbsoluteDistance(Vector3 point)
    {
        double result = Math.Abs(Distance(point));
        return result;
    }

    /// <summary>
    /// Moves the point along the normal by its signed distance; with normal (0,0,1), Offset 2 and
    /// point (1,1,5) this gives (1,1,2).
    /// </summary>
    public Vector3 Project(Vector3 point)
    {
        double number = Distance(point);
        return point - Normal() * number;
    }
}
