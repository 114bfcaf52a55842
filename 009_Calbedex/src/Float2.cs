/*
 * A two-component single-precision vector value type with arithmetic, exact equality, geometry
 * helpers, swizzle views and culture-fixed formatting and parsing, convertible to and from the
 * double-based Vector2. Operators and static helpers return new values. Rotate, Normalize and the
 * Identity and Yx setters change the instance in place, so calling them on a copy, such as a
 * property result, leaves the source unchanged.
 */
using System;

public struct Float2
{
    //1:
    public float X, Y;

    public Float2(float x, float y)
    {
         X = x; Y = y;
    }
    /// @deprecated
    [Obsolete("Use Double2.ToFloat2 instead to be more explicit")]
    public Float2(Vector2 v)
    {
         X = (float)v.X; Y = (float)v.Y;
    }
    //2:
    public static Float2 Zero()
    {
         return new Float2(0.0f, 0.0f); }
    //3:
    public Vector2 ToDouble2()
    {
         return new Vector2((double) X, (double) Y); }
    //4:
    public override string ToString()
    {
         // Cultures.Numbers fixes the number format regardless of the current culture; the
         // separator between the components comes from the string table.
         return X.ToString(Cultures.Numbers) + StringTable.kjf(1874120500) + Y.ToString(Cultures.Numbers); }
    //5:
    public string FormatWith(string a)
    {
         return X.ToString(a, Cultures.Numbers) + StringTable.kjf(1874120500) + Y.ToString(a, Cultures.Numbers); }
    //6:
    [Swizzle]
    public Float2 Identity
    {   get
        {
             return this; }
        set
        {
             this = value; } }
    //7:
    [Swizzle]
    public Float2 Yx
    {   get
        {
             return new Float2(Y, X); }
        set
        {
             // Stores the value swapped: setting Yx to (1, 2) leaves X = 2 and Y = 1.
             X = value.Y;
            Y = value.X; } }
    //8:
    [Swizzle]
    public Float2 XX
    {   get
        {
             return new Float2(X, X); } }
    //9:
    [Swizzle]
    public Float2 YY
    {   get
        {
             return new Float2(Y, Y); } }
    //10:
    [Swizzle]
    public Vector3 XXY
    {   get
        {
             return new Vector3(X, X, Y); } }
    //11:
    [Swizzle]
    public Vector3 XYX
    {   get
        {
             return new Vector3(X, Y, X); } }
    //12:
    [Swizzle]
    public Vector3 YXX
    {   get
        {
             return new Vector3(Y, X, X); } }
    //13:
    [Swizzle]
    public Vector3 YYX
    {   get
        {
             return new Vector3(Y, Y, X); } }
    //14:
    [Swizzle]
    public Vector3 YXY
    {   get
        {
             return new Vector3(Y, X, Y); } }
    //15:
    [Swizzle]
    public Vector3 XYY
    {   get
        {
             return new Vector3(X, Y, Y); } }
    //16:
    [Swizzle]
    public Vector3 XXX
    {   get
        {
             return new Vector3(X, X, X); } }
    //17:
    [Swizzle]
    public Vector3 YYY
    {   get
        {
             return new Vector3(Y, Y, Y); } }
    //18:
    public static Float2 operator +(Float2 a, Float2 b)
    {
         return new Float2(a.X + b.X, a.Y + b.Y); }
    //19:
    public static Float2 operator -(Float2 a, Float2 b)
    {
         return new Float2(a.X - b.X, a.Y - b.Y); }
    //20:
    public static Float2 operator -(Float2 a)
    {
         return new Float2(-a.X, -a.Y); }
    //21:
    public static Float2 operator *(Float2 a, float b)
    {
         return new Float2(a.X * b, a.Y * b); }
    //22:
    public static Float2 operator *(Float2 a, Float2 b)
    {
         return new Float2(a.X * b.X, a.Y * b.Y); }
    //23:
    public static Float2 operator /(Float2 a, Float2 b)
    {
         // Component-wise and unchecked: a zero divisor gives infinity or NaN under IEEE rules
         // instead of throwing.
         return new Float2(a.X / b.X, a.Y / b.Y); }
    //24:
    public static Float2 operator /(Float2 a, float b)
    {
         return new Float2(a.X / b, a.Y / b); }
    //25:
    public override bool Equals(object obj)
    {
        if (!(obj is Float2))
        {
             return false;
        }
        else
        {
             return this == (Float2)obj; }
    }
    //26:
    public static bool operator ==(Float2 a, Float2 b)
    {
        // Exact comparison without tolerance: values that differ only by rounding compare unequal,
        // and a NaN component makes a value unequal even to itself.
        if (a.X != b.X)
        {
             return false;
        }
        else
        {
             return a.Y == b.Y;
        } }
    //27:
    public static bool operator !=(Float2 a, Float2 b)
    {
        if (a.X != b.X)
        {
             return true;
        }
        else
        {
             return !(a.Y == b.Y);
        } }
    //28:
    public override int GetHashCode()
    {
         return HashCombiner.ComputeHash(new int[] { X.GetHashCode(), Y.GetHashCode() }); }
    //29:
    public bool IsFinite()
    {
        // Any NaN or infinite component gives false; for (1, ∞), X passes the first check, c is
        // true and !a returns false.
        bool a = false;
        bool b = float.IsNaN(X) || float.IsInfinity(X);
        bool c = float.IsNaN(Y) || float.IsInfinity(Y);
        
        if (b)
        {
            return false;
        }
        
        a = c;
        return !a;
    }
    //30:
    public float LengthSquared()
    {
         return X * X + Y * Y; }
    //31:
    public float Length()
    {
         // The squares are summed in float before widening, so overflow happens before Math.Sqrt;
         // (3, 4) gives 25 and then 5.
         return (float)Math.Sqrt((double)(X * X + Y * Y)); }
    //32:
    public float DistanceSquaredTo(Float2 a)
    {
         return (a - this).LengthSquared(); }
    //33:
    public float DistanceTo(Float2 a)
    {
         return (a - this).Length(); }
    //34:
    public float Dot(Float2 a)
    {
         return X * a.X + Y * a.Y; }
    //35:
    public static float Cross(Float2 a, Float2 b)
    {
         // The z part of the 3D cross product: positive when b lies counterclockwise from a, so
         // (1, 0) and (0, 1) give 1.
         return a.X * b.Y - a.Y * b.X; }
    //36:
    public static float Dot(Float2 a, Float2 b)
    {
         return b.Dot(a); }
    //37:
    public static Float2 Lerp(Float2 a, Float2 b, float f)
    {
         return a * (1f - f) + b * f; }
    //38:
    public void Rotate(float a)
    {
        // Keeps the old X because X is overwritten before Y is computed; a is in radians, and (1,
        // 0) rotated by π/2 gives about (0, 1).
        float b = X;
        X = (float)Math.Cos((double)a) * b - (float)Math.Sin((double)a) * Y;
        Y = (float)Math.Sin((double)a) * b + (float)Math.Cos((double)a) * Y;
    }
    //39:
    public static Float2 Normalized(Float2 c)
    {
        float a = c.Length();
        // A zero-length input yields the zero vector instead of NaN from dividing by zero.
        float b = (a == 0f) ? 0f : (1f / a);
        return new Float2(c.X * b, c.Y * b);
    }
    //40:
    public static float DistanceSquared(Float2 a, Float2 b)
    {
        Float2 c = b - a;
        return c.X * c.X + c.Y * c.Y;
    }
    //41:
    public void Normalize()
    {
        float a = Length();
        float b = (a == 0f) ? 0f : (1f / a);
        X *= b;
        Y *= b;
    }
    //42:
    public static float Angle(Float2 O, Float2 A, Float2 B)
    {
        Float2 rd1 = Normalized(A - O);
        // Measures the turn at A from segment OA to segment AB: O = (0, 0), A = (1, 0), B = (1, 1)
        // gives dot 0, Acos π/2, and a positive cross keeps it positive.
        Float2 rd2 = Normalized(B - A);

        // Clamping keeps Acos defined when rounding pushes the dot of two unit vectors slightly
        // past ±1.
        float f = (float)Math.Acos(Math.Max(-1.0, Math.Min(1.0, (double)rd1.Dot(rd2))));

        if (!(Cross(rd1, rd2) < 0f))
        {
            return f;
        }

        return -f;
    }
    //43:
    public static Float2 Parse(string A)
    {
        int num = -1;
        float e1;
        float e2;
        try
        {
            // Splits at the first space; the text after it must parse as one float, so a third
            // value fails.
            num = A.IndexOf(' ');
            if (num == -1)
            {
                // The bare catch below swallows this throw, so a missing space, a null input or a
                // bad number all end in the same final ArgumentException.
                throw new ArgumentException(StringTable.kjf(1874173996) + A + StringTable.kjf(1874182140));
            }

            e1 = float.Parse(A.Substring(0, num), Cultures.Numbers);
            e2 = float.Parse(A.Substring(num + 1, A.Length - (num + 1)), Cultures.Numbers);

            return new Float2(e1, e2);
        }
        catch
        {
        }
        throw new ArgumentException(StringTable.kjf(1874173996) + A + StringTable.kjf(1874182140));
    }
}
