/// <summary>
/// Mutable 2D point or vector of doubles, built from another vector, a GridPoint or raw
/// coordinates, optionally scaled. Equality is approximate: two values compare equal when
/// Geometry.IsNearZero accepts both the X and the Y difference, and Equals defers to that operator.
/// </summary>
internal struct Vector2D
{
    public double X;
    public double Y;

    public Vector2D(Vector2D vector)
    {
        X = vector.X;
        Y = vector.Y;
    }

    public Vector2D(GridPoint point)
    {
        X = point.X;
        Y = point.Y;
    }

    public Vector2D(Vector2D vector, double scale)
    {
        X = vector.X * scale;
        Y = vector.Y * scale;
    }

    public Vector2D(GridPoint point, double scale)
    {
        X = point.X * scale;
        Y = point.Y * scale;
    }

    public Vector2D(long x, long y)
    {
        X = x;
        Y = y;
    }

    public Vector2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    public string FormatCoordinates(int decimals)
    {
        // For decimals 2 this builds "({0:F2}, {1:F2})", so each coordinate prints with two
        // decimals.
        string format = string.Format("({{0:F{0}}}, {{1:F{0}}})", decimals);
        return string.Format(format, X, Y);
    }

    public static bool operator ==(Vector2D a, Vector2D b)
    {
        if (Geometry.IsNearZero(a.X - b.X))
        {
            return Geometry.IsNearZero(a.Y - b.Y);
        }

        return false;
    }

    public static bool operator !=(Vector2D a, Vector2D b)
    {
        if (Geometry.IsNearZero(a.X - b.X))
        {
            return !Geometry.IsNearZero(a.Y - b.Y);
        }

        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj != null && obj is Vector2D other)
        {
            return this == other;
        }

        return false;
    }

    public void Negate()
    {
        X = -X;
        Y = -Y;
    }

    public override int GetHashCode()
    {
        // A constant hash keeps values that compare equal under the tolerance hashing alike.
        return 0;
    }
}
