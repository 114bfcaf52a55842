using System;

/// <summary>
/// Plane as unit normal plus offset: a point p lies on it when normal . p equals Offset.
/// </summary>
internal sealed class LineEquation
{
    private Point3D normal;
    public double Offset;

    public LineEquation(Point3D n, double d)
    {
        SetNormal(n);
        Offset = d;
    }

    /// <summary>
    /// Builds the plane through three points; collinear or coincident points give a near-zero
    /// normal and throw.
    /// </summary>
    public LineEquation(Point3D p, Point3D q, Point3D r)
    {
        var n = Point3D.CrossProduct(r - q, p - q);
        if (n.Length() < 5e-323)
        {
            throw new Exception(ResourceStringLoader.LookupString(1372473376));
        }

        n.Normalize();
        SetNormal(n);
        // Offset must be zero before SignedDistance(q) so that call yields normal . q as the
        // offset.
        Offset = 0d;
        Offset = SignedDistance(q);
    }

    public Point3D GetNormal()
    {
        return normal;
    }

    public void SetNormal(Point3D vector)
    {
        normal = vector;
    }

    /// <summary>
    /// Negating both the normal and the offset keeps the same plane with its sides swapped.
    /// </summary>
    public void Flip()
    {
        normal = -normal;
        Offset = -Offset;
    }

    public double SignedDistance(Point3D p)
    {
        return normal.DotProduct(p) - Offset;
    }

    public double AbsoluteDistance(Point3D p)
    {
        return Math.Abs(SignedDistance(p));
    }

    public Point3D Project(Point3D p)
    {
        double distance = SignedDistance(p);
        return p - GetNormal() * distance;
    }

    private bool IsOnPositiveSide(Point3D p)
    {
        return SignedDistance(p) > 0d;
    }
}
