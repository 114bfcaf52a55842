/*
 * A four-component float vector value type with component-wise arithmetic, exact equality, a dot
 * product, linear interpolation, swizzle accessors and comma-separated text conversion. It can be
 * built from a three-component vector plus a separate fourth value, or from four floats. ToString
 * and Parse share the same layout and culture: four invariant-culture numbers joined by commas.
 * Swizzles return new Float2 or Vector3 values built from the current components, and the
 * two-component ones that name distinct components also have setters that write back into this
 * struct.
 */
using System;

public struct Vector42
{
    public float X;
    public float Y;
    public float Z;
    public float W;

    /// <summary>
    /// The source supplies only three components, so W is passed separately.
    /// </summary>
    public Vector42(Vector3 v, float w)
    {
        X = (float)v.X;
        Y = (float)v.Y;
        Z = (float)v.Z;
        W = w;
    }

    public Vector42(Vector32 v, float w)
    {
        X = (float)v.X;
        Y = (float)v.Y;
        Z = (float)v.Z;
        W = w;
    }

    public Vector42(float x, float y, float z, float w)
    {
        X = x;
        Y = y;
        Z = z;
        W = w;
    }
    /// <summary>
    /// Returns a fresh instance on each call with every component, W included, set to zero.
    /// </summary>
    public static Vector42 Zero()
    {
        return new Vector42(0, 0, 0, 0);
    }
    public override string ToString()
    {
        // The invariant culture keeps '.' as the decimal mark, so the comma separator stays
        // unambiguous and Parse can split the text back into four parts.
        return (X.ToString(Cultures.Invariant) + "," + Y.ToString(Cultures.Invariant) + "," + Z.ToString(Cultures.Invariant) + "," + W.ToString(Cultures.Invariant));
    }

    public string ToFormattedString(string format)
    {
        // The same format string is applied to each component, so "F2" turns (1,2,3,4) into
        // "1.00,2.00,3.00,4.00".
        return (X.ToString(format, Cultures.Invariant) + "," + Y.ToString(format, Cultures.Invariant) + "," + Z.ToString(format, Cultures.Invariant) + "," + W.ToString(format, Cultures.Invariant));
    }

    /// <summary>
    /// The setter writes value.X into the first-named component and value.Y into the second, and
    /// leaves the other two components unchanged.
    /// </summary>
    [Swizzle]
    public Float2 XY
    {
        get { return new Float2(X, Y); }
        set { X = value.X; Y = value.Y; }
    }

    [Swizzle]
    public Float2 XZ
    {
        get { return new Float2(X, Z); }
        set { X = value.X; Z = value.Y; }
    }

    [Swizzle]
    public Float2 YX
    {
        get { return new Float2(Y, X); }
        set { Y = value.X; X = value.Y; }
    }

    [Swizzle]
    public Float2 YZ
    {
        get { return new Float2(Y, Z); }
        set { Y = value.X; Z = value.Y; }
    }

    [Swizzle]
    public Float2 ZX
    {
        get { return new Float2(Z, X); }
        // Order follows the name, so assigning (5,6) to ZX sets Z to 5 and X to 6.
        set { Z = value.X; X = value.Y; }
    }

    [Swizzle]
    public Float2 ZY
    {
        get { return new Float2(Z, Y); }
        set { Z = value.X; Y = value.Y; }
    }

    /// <summary>
    /// Swizzles that repeat a component have no setter, since one field cannot take two values.
    /// </summary>
    [Swizzle]
    public Float2 XX
    {
        get { return new Float2(X, X); }
    }

    [Swizzle]
    public Float2 YY
    {
        get { return new Float2(Y, Y); }
    }

    [Swizzle]
    public Float2 ZZ
    {
        get { return new Float2(Z, Z); }
    }

    /// <summary>
    /// Three-component swizzles are read-only copies and never include W.
    /// </summary>
    [Swizzle]
    public Vector3 XYZ
    {
        get { return new Vector3(X, Y, Z); }
    }

    [Swizzle]
    public Vector3 XZY
    {
        get { return new Vector3(X, Z, Y); }
    }

    [Swizzle]
    public Vector3 YZX
    {
        get { return new Vector3(Y, Z, X); }
    }

    [Swizzle]
    public Vector3 YXZ
    {
        get { return new Vector3(Y, X, Z); }
    }

    [Swizzle]
    public Vector3 ZXY
    {
        get { return new Vector3(Z, X, Y); }
    }

    [Swizzle]
    public Vector3 ZYX
    {
        get { return new Vector3(Z, Y, X); }
    }

    [Swizzle]
    public Vector3 XXY
    {
        get { return new Vector3(X, X, Y); }
    }

    [Swizzle]
    public Vector3 XYX
    {
        get { return new Vector3(X, Y, X); }
    }

    [Swizzle]
    public Vector3 YXX
    {
        get { return new Vector3(Y, X, X); }
    }

    [Swizzle]
    public Vector3 XXZ
    {
        get { return new Vector3(X, X, Z); }
    }

    [Swizzle]
    public Vector3 XZX
    {
        get { return new Vector3(X, Z, X); }
    }

    [Swizzle]
    public Vector3 ZXX
    {
        get { return new Vector3(Z, X, X); }
    }

    [Swizzle]
    public Vector3 YYX
    {
        get { return new Vector3(Y, Y, X); }
    }

    [Swizzle]
    public Vector3 YXY
    {
        get { return new Vector3(Y, X, Y); }
    }

    [Swizzle]
    public Vector3 XYY
    {
        get { return new Vector3(X, Y, Y); }
    }

    [Swizzle]
    public Vector3 YYZ
    {
        get { return new Vector3(Y, Y, Z); }
    }

    [Swizzle]
    public Vector3 YZY
    {
        get { return new Vector3(Y, Z, Y); }
    }

    [Swizzle]
    public Vector3 ZYY
    {
        get { return new Vector3(Z, Y, Y); }
    }

    [Swizzle]
    public Vector3 ZZX
    {
        get { return new Vector3(Z, Z, X); }
    }

    [Swizzle]
    public Vector3 ZXZ
    {
        get { return new Vector3(Z, X, Z); }
    }

    [Swizzle]
    public Vector3 XZZ
    {
        get { return new Vector3(X, Z, Z); }
    }

    [Swizzle]
    public Vector3 ZZY
    {
        get { return new Vector3(Z, Z, Y); }
    }

    [Swizzle]
    public Vector3 ZYZ
    {
        get { return new Vector3(Z, Y, Z); }
    }

    [Swizzle]
    public Vector3 YZZ
    {
        get { return new Vector3(Y, Z, Z); }
    }


    /// <summary>
    /// Every operator works component-wise on all four components, W included, and returns a new
    /// value.
    /// </summary>
    public static Vector42 operator +(Vector42 a, Vector42 b)
    {
        return new Vector42(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
    }

    public static Vector42 operator -(Vector42 a, Vector42 b)
    {
        return new Vector42(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W);
    }

    public static Vector42 operator -(Vector42 a)
    {
        return new Vector42(-a.X, -a.Y, -a.Z, -a.W);
    }

    public static Vector42 operator *(Vector42 a, float d)
    {
        return new Vector42(a.X * d, a.Y * d, a.Z * d, a.W * d);
    }

    public static Vector42 operator *(float d, Vector42 a)
    {
        return new Vector42(a.X * d, a.Y * d, a.Z * d, a.W * d);
    }

    public override bool Equals(object ? c)
    {
        // Equality delegates to ==, so it uses the same exact float comparison with no tolerance.
        if (c is Vector42)
        {
            return (this == (Vector42)c);
        }

        return false;
    }

    public static bool operator ==(Vector42 a, Vector42 b)
    {
        // Values that differ only by rounding error compare unequal.
        return (a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W);
    }

    public static bool operator !=(Vector42 a, Vector42 b)
    {
        return (a.X != b.X || a.Y != b.Y || a.Z != b.Z || a.W != b.W);
    }

    public override int GetHashCode()
    {
        // All four component hashes are combined, so two vectors that differ only in W can still
        // hash differently.
        return HashCombiner.ComputeHash(new int[] { X.GetHashCode(), Y.GetHashCode(), Z.GetHashCode(), W.GetHashCode() });
    }

    public float Dot(Vector42 q)
    {
        // Includes W, so (1,2,3,4)·(1,1,1,1) gives 10.
        return (this.X * q.X + this.Y * q.Y + this.Z * q.Z + this.W * q.W);
    }

    public static Vector42 Lerp(Vector42 x, Vector42 y, float d)
    {
        // d is not clamped: d=0 gives x, d=1 gives y, and values outside 0..1 extrapolate;
        // x=(0,0,0,0), y=(2,4,6,8), d=0.25 gives (0.5,1,1.5,2).
        return x * (1F - d) + y * d;
    }

    /// <summary>
    /// Expects at least four comma-separated invariant-culture numbers, and any parts after the
    /// fourth are ignored.
    /// </summary>
    public static Vector42 Parse(string str)
    {
        string[] parts = null;
        try
        {
            Vector42 q = new Vector42();
            parts = str.Split(Separators);

            q.X = float.Parse(parts[0], Cultures.Invariant);
            q.Y = float.Parse(parts[1], Cultures.Invariant);
            q.Z = float.Parse(parts[2], Cultures.Invariant);
            q.W = float.Parse(parts[3], Cultures.Invariant);
            return q;
        }
        catch
        { //ignored
        }
       
        throw new ArgumentException("Could not parse Vector4 argument string: \"" + str + "\"");
    }

    /// <summary>
    /// Static initialisers run before the type's first use, so Parse sees this array even though it
    /// is declared after it.
    /// </summary>
    private static char[] Separators = new char[] { ',' };
}
