using System;

internal struct IntPoint
{
    public long X;
    public long Y;
    public IntPoint(IntPoint point)
    {
        X = point.X;
        Y = point.Y;
    }
    public IntPoint(long x, long y)
    {
        X = x;
        Y = y;
    }
    /// <summary>
    /// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public IntPoint(double x, double y)
    {
        X = (long)Math.Round(x);
        Y = (long)Math.Round(y);
    }
    public IntPoint(Vector2D point)
    {
        X = (long)Math.Round(point.X);
        Y = (long)Math.Round(point.Y);
    }
    public IntPoint(IntPoint point, double scale)
    {
        X = (long)Math.Round(point.X * scale);
        Y = (long)Math.Round(point.Y * scale);
    }
    public IntPoint(Vector2D point, double scale)
    {
        X = (long)Math.Round(point.X * scale);
        Y = (long)Math.Round(point.Y * scale);
    }
    public static bool operator ==(IntPoint left, IntPoint right)
    {
        if (left.X != right.X)
        {
            return false;
        }
        return left.Y == right.Y;
    }
    public static bool operator !=(IntPoint left, IntPoint right)
    {
        if (left.X != right.X)
        {
            return true;
        }
        return !(left.Y == right.Y);
    }
    /// <summary>
    /// Addition and subtraction follow the project's overflow setting; in the default unchecked
    /// context they wrap silently.
    /// </summary>
    public static IntPoint operator +(IntPoint left, IntPoint right)
    {
        return new IntPoint(left.X + right.X, left.Y + right.Y);
    }
    public static IntPoint operator -(IntPoint left, IntPoint right)
    {
        return new IntPoint(left.X - right.X, left.Y - right.Y);
    }
    public override string ToString()
    {
        return string.Format(@"({0}, {1})", X, Y);
    }
    public override bool Equals(object? obj)
    {
        if (obj != null && obj is IntPoint)
        {
            IntPoint other = (IntPoint)obj;
            return this == other;
        }

        return false;
    }
    /// <summary>
    /// A constant hash stays consistent with ==, but every point lands in the same hash bucket.
    /// </summary>
    public override int GetHashCode()
    {
        return 0;
    }
}
