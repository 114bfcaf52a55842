/*
 * Represents a plane as a normal and an offset: a point p lies on it when normal·p equals offset.
 * A plane can be built from three points, flipped, and used for signed distance and projection
 * onto the plane.
 */
using System;

internal sealed class Plane2
{
    private Vector32 normal;

    public double offset;

    public Plane2(Vector32 planeNormal, double planeOffset)
    {
        SetNormal(planeNormal);
        offset = planeOffset;
    }

    public Plane2(Vector32 first, Vector32 origin, Vector32 third)
    {
        // Crossing the two edges from origin gives the normal. Collinear points give a zero
        // vector, which the check rejects.
        Vector32 cross = Vector32.Cross(third - origin, first - origin);
        if (cross.LengthSquared() < 5E-323)
        {
            throw new Exception("blto_equals_zero");
        }

        cross.Normalize();
        SetNormal(cross);
        // Offset is zeroed first so that SignedDistance returns normal·origin, which puts origin
        // on the plane.
        offset = 0.0;
        offset = SignedDistance(origin);
    }

    public Vector32 GetNormal()
    {
        return normal;
    }

    public void SetNormal(Vector32 value)
    {
        normal = value;
    }

    public void Negate()
    {
        normal = -normal;
        offset = -offset;
    }

    public double SignedDistance(Vector32 point)
    {
        return normal.Dot(point) - offset;
    }

    public double AbsoluteDistance(Vector32 point)
    {
        return Math.Abs(SignedDistance(point));
    }

    /// <summary>
    /// Example: normal (0,0,1), offset 2 and point (1,1,5) give distance 3 and result (1,1,2). This
    /// relies on a unit-length normal.
    /// </summary>
    public Vector32 Project(Vector32 point)
    {
        double distance = SignedDistance(point);
        return point - GetNormal() * distance;
    }
}
