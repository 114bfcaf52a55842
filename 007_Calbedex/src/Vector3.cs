/*
 * Three-component float vector with static helpers that take vectors by ref: subtract, negate in
 * place, dot product, normalize in place and find the axis of largest magnitude. An int indexer
 * maps 0, 1 and 2 to X, Y and Z.
 */
using System;

internal struct Vector3
{
    /// <summary>
    /// Never assigned, so it keeps the default value (0, 0, 0).
    /// </summary>
    public static readonly Vector3 Zero;
    public float X;
    public float Y;
    public float Z;

    public Vector3(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>
    /// Any index other than 0, 1 or 2 throws IndexOutOfRangeException on both get and set.
    /// </summary>
    public float this[int index]
    {
        get
        {
            if (index == 0)
            {
                return X;
            }
            if (index == 1)
            {
                return Y;
            }
            if (index == 2)
            {
                return Z;
            }
            throw new IndexOutOfRangeException();
        }
        set
        {
            if (index == 0)
            {
                X = value;
                return;
            }
            if (index == 1)
            {
                Y = value;
                return;
            }
            if (index == 2)
            {
                Z = value;
                return;
            }
            throw new IndexOutOfRangeException();
        }
    }

    /// <summary>
    /// Each result component depends only on the matching pair of inputs, so result may be the same
    /// variable as left or right.
    /// </summary>
    public static void Subtract(ref Vector3 left, ref Vector3 right, out Vector3 result)
    {
        result.X = left.X - right.X;
        result.Y = left.Y - right.Y;
        result.Z = left.Z - right.Z;
    }

    public static void Negate(ref Vector3 vector)
    {
        vector.X = -vector.X;
        vector.Y = -vector.Y;
        vector.Z = -vector.Z;
    }

    public static void Dot(ref Vector3 left, ref Vector3 right, out float result)
    {
        result = left.X * right.X + left.Y * right.Y + left.Z * right.Z;
    }

    /// <summary>
    /// Scales by 1/sqrt(x²+y²+z²); for example (3, 4, 0) has squared length 25 and factor 0.2,
    /// giving (0.6, 0.8, 0). A zero vector gives an infinite factor and NaN components.
    /// </summary>
    public static void Normalize(ref Vector3 vector)
    {
        float length = vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
        length = 1f / (float)Math.Sqrt(length);
        vector.X *= length;
        vector.Y *= length;
        vector.Z *= length;
    }

    /// <summary>
    /// Strict comparisons keep the lower axis on ties; for example (1, -3, 3): |Y| = 3 beats |X| =
    /// 1, giving 1, and |Z| = 3 is not greater than 3, so the result stays 1.
    /// </summary>
    public static int MaxAbsAxis(ref Vector3 vector)
    {
        int axis = 0;
        if (Math.Abs(vector.Y) > Math.Abs(vector.X))
        {
            axis = 1;
        }
        if (Math.Abs(vector.Z) > Math.Abs(axis == 0 ? vector.X : vector.Y))
        {
            axis = 2;
        }
        return axis;
    }

    public override string ToString()
    {
        return string.Format(ResourceStringLoader.LookupString(1372517093), X, Y, Z);
    }
}
