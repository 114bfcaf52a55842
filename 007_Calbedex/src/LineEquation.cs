/*
 * Stores a line or plane as a normal n and an offset d, and measures points by n·p − d. The
 * three-point constructor takes n from a cross product, rejects near-zero results (coincident or
 * collinear points), and sets Offset so that q lies on it.
 */
using System;

internal sealed class LineEquation
{
    private Vector32 normal;
    public double Offset;

    public LineEquation(Vector32 n, double d)
    {
        SetNormal(n);
        Offset = d;
    }

    public LineEquation(Vector32 p, Vector32 q, Vector32 r)
    {
        var n = Vector32.Cross(r - q, p - q);
        if (n.Length() < 5e-323)
        {
            throw new Exception(ResourceStringLoader.LookupString(1372473376));
        }

        n.Normalize();
        SetNormal(n);
        Offset = 0d;
        // Offset must be 0 first so that SignedDistance(q) returns n·q.
        Offset = SignedDistance(q);
    }

    public Vector32 GetNormal()
    {
        return normal;
    }

    public void SetNormal(Vector32 vector)
    {
        normal = vector;
    }

    public void Flip()
    {
        normal = -normal;
        Offset = -Offset;
    }

    public double SignedDistance(Vector32 p)
    {
        return normal.Dot(p) - Offset;
    }

    public double AbsoluteDistance(Vector32 p)
    {
        return Math.Abs(SignedDistance(p));
    }

    /// <summary>
    /// The result lies on the line only when normal has unit length; the (n, d) constructor stores
    /// n as given.
    /// </summary>
    public Vector32 Project(Vector32 p)
    {
        double distance = SignedDistance(p);
        return p - GetNormal() * distance;
    }

    private bool IsOnPositiveSide(Vector32 p)
    {
        return SignedDistance(p) > 0d;
    }
}
