/*
 * An integer 2D point with value equality and component-wise addition and subtraction. It can be
 * built from longs, doubles or a Vector2D, and double inputs are rounded to whole numbers,
 * optionally after scaling.
 */
using System;

internal struct GridPoint
{
    public long X;
    public long Y;

    public GridPoint(GridPoint point)
    {
        X = point.X;
        Y = point.Y;
    }

    public GridPoint(long x, long y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Math.Round sends halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public GridPoint(double x, double y)
    {
        X = (long)Math.Round(x);
        Y = (long)Math.Round(y);
    }

    public GridPoint(Vector2D vector)
    {
        X = (long)Math.Round(vector.X);
        Y = (long)Math.Round(vector.Y);
    }

    /// <summary>
    /// Scaling happens before rounding: (3, 5) at scale 0.5 gives 1.5 and 2.5, which both round to
    /// 2.
    /// </summary>
    public GridPoint(GridPoint point, double scale)
    {
        X = (long)Math.Round(point.X * scale);
        Y = (long)Math.Round(point.Y * scale);
    }

    public GridPoint(Vector2D vector, double scale)
    {
        X = (long)Math.Round(vector.X * scale);
        Y = (long)Math.Round(vector.Y * scale);
    }

    public static bool operator ==(GridPoint left, GridPoint right)
    {
        return left.X == right.X && left.Y == right.Y;
    }

    public static bool operator !=(GridPoint left, GridPoint right)
    {
        return left.X != right.X || left.Y != right.Y;
    }

    public static GridPoint operator +(GridPoint left, GridPoint right)
    {
        return new GridPoint(left.X + right.X, left.Y + right.Y);
    }

    public static GridPoint operator -(GridPoint left, GridPoint right)
    {
        return new GridPoint(left.X - right.X, left.Y - right.Y);
    }

    public override string ToString()
    {
        return string.Format(StringResolver.Resolve(539593370), X, Y);
    }

    public override bool Equals(object obj)
    {
        // A boxed GridPoint compares through ==, so equality depends on X and Y alone; objects of
        // any other type are never equal.
        if (obj != null && obj is GridPoint)
        {
            return this == (GridPoint)obj;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return 0;
    }
}
