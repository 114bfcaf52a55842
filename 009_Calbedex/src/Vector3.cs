/*
 * A three-component float vector value type with swizzle views, arithmetic operators, geometric
 * helpers, and text formatting and parsing under a fixed culture. Components are reached through
 * the public X, Y and Z fields, the bounds-checked indexer, or the Float2 and Vector3 swizzle
 * properties, whose getters build new values. Distance, DistanceSquared and Lerp are built on the
 * subtraction, addition and scaling operators, so a change to those operators also changes these
 * helpers. ToString and FormatWith join the components with one StringTable separator, and Parse
 * splits text on the static separators array and reads the first three parts.
 */
using System;

public struct Vector3
{
    public float X;
    public float Y;
    public float Z;

    /// <summary>
    /// The characters Parse splits its input on. The array is static, so every call shares it.
    /// </summary>
    private static char[] separators;

    public Vector3(float x, float y, float z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    /// <summary>
    /// Each double is narrowed to float, so precision is lost. A value outside the float range
    /// becomes positive or negative infinity instead of throwing.
    /// </summary>
    public Vector3(double x, double y, double z) : this((float)x, (float)y, (float)z)
    {
    }

    /// <summary>
    /// Takes X and Y from the Float2 and Z from the separate argument. For example, xy = (1, 2) and
    /// z = 3 give (1, 2, 3).
    /// </summary>
    public Vector3(Float2 xy, float z)
    {
        this.X = xy.X;
        this.Y = xy.Y;
        this.Z = z;
    }

    /// <summary>
    /// Returns a new zero vector on each call, because this is a method and not a shared field.
    /// </summary>
    public static Vector3 Zero()
    {
        return new Vector3(0f, 0f, 0f);
    }

    public override string ToString()
    {
        // Formats each component with Cultures.Numbers, so the output does not follow the current
        // thread culture. The three values are joined in the order X, Y, Z.
        return string.Concat(new string[]
        {
            X.ToString(Cultures.Numbers),
            StringTable.kjf(1874120500),
            Y.ToString(Cultures.Numbers),
            StringTable.kjf(1874120500),
            Z.ToString(Cultures.Numbers)
        });
    }

    /// <summary>
    /// Like ToString, but passes the numeric format string to every component. For example, "F2"
    /// formats 1.5 as 1.50 before the parts are joined.
    /// </summary>
    public string FormatWith(string format)
    {
        return string.Concat(new[]
        {
            X.ToString(format, Cultures.Numbers),
            StringTable.kjf(1874120500),
            Y.ToString(format, Cultures.Numbers),
            StringTable.kjf(1874120500),
            Z.ToString(format, Cultures.Numbers)
        });
    }

    public Vector32 ToDoubleVector3()
    {
        return new Vector32(this.X, this.Y, (double)this.Z);
    }

    /// <summary>
    /// Valid indices are only 0, 1 and 2, and any other index throws.
    /// </summary>
    public float this[int index]
    {
        get
        {
            switch (index)
            {
                case 0:
                    return this.X;
                case 1:
                    return this.Y;
                case 2:
                    return this.Z;
            }

            throw new ArgumentOutOfRangeException(StringTable.kjf(1874181826));
        }
                 
        set
        {
            switch (index)
            {
                case 0:
                    this.X = value;
                    break;
                case 1:
                    this.Y = value;
                    break;
                case 2:
                    this.Z = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(StringTable.kjf(1874181879));
            }
        }
    }

    /// <summary>
    /// The setter copies value.X into X and value.Y into Y and leaves Z unchanged.
    /// </summary>
    [Swizzle]
    public Float2 XY
    {
        get
        {
            return new Float2(this.X, this.Y);
        }
        set
        {
            this.X = value.X;
            this.Y = value.Y;
        }
    }

    /// <summary>
    /// The setter writes value.X to X and value.Y to Z, matching the getter's order.
    /// </summary>
    [Swizzle]
    public Float2 XZ
    {
        get
        {
            return new Float2(this.X, this.Z);
        }
        set
        {
            this.X = value.X;
            this.Z = value.Y;
        }
    }

    /// <summary>
    /// The setter writes value.X to Y and value.Y to X. For example, assigning (5, 7) gives X = 7
    /// and Y = 5.
    /// </summary>
    [Swizzle]
    public Float2 YX
    {
        get
        {
            return new Float2(this.Y, this.X);
        }
        set
        {
            this.Y = value.X;
            this.X = value.Y;
        }
    }

    [Swizzle]
    public Float2 YZ
    {
        get
        {
            return new Float2(this.Y, this.Z);
        }
        set
        {
            this.Y = value.X;
            this.Z = value.Y;
        }
    }

    [Swizzle]
    public Float2 ZX
    {
        get
        {
            return new Float2(this.Z, this.X);
        }
        // value.X goes to Z and value.Y goes to X, mirroring the getter's (Z, X) order.
        set
        {
            this.Z = value.X;
            this.X = value.Y;
        }
    }

    [Swizzle]
    public Float2 ZY
    {
        get
        {
            return new Float2(this.Z, this.Y);
        }
        set
        {
            this.Z = value.X;
            this.Y = value.Y;
        }
    }

    /// <summary>
    /// Swizzles that repeat a component, like this one, have only a getter, so they cannot be
    /// assigned to.
    /// </summary>
    [Swizzle]
    public Float2 XX
    {
        get
        {
            return new Float2(this.X, this.X);
        }
    }

    [Swizzle]
    public Float2 YY
    {
        get
        {
            return new Float2(this.Y, this.Y);
        }
    }

    [Swizzle]
    public Float2 ZZ
    {
        get
        {
            return new Float2(this.Z, this.Z);
        }
    }

    /// <summary>
    /// Returns a copy with the same components. Changing the result does not affect this vector.
    /// </summary>
    [Swizzle]
    public Vector3 XYZ
    {
        get
        {
            return new Vector3(this.X, this.Y, this.Z);
        }
    }

    [Swizzle]
    public Vector3 XZY
    {
        get
        {
            return new Vector3(this.X, this.Z, this.Y);
        }
    }

    [Swizzle]
    public Vector3 YZX
    {
        get
        {
            return new Vector3(this.Y, this.Z, this.X);
        }
    }

    [Swizzle]
    public Vector3 YXZ
    {
        get
        {
            return new Vector3(this.Y, this.X, this.Z);
        }
    }

    [Swizzle]
    public Vector3 ZXY
    {
        get
        {
            return new Vector3(this.Z, this.X, this.Y);
        }
    }

    [Swizzle]
    public Vector3 ZYX
    {
        get
        {
            return new Vector3(this.Z, this.Y, this.X);
        }
    }

    [Swizzle]
    public Vector3 XXY
    {
        get
        {
            return new Vector3(this.X, this.X, this.Y);
        }
    }

    [Swizzle]
    public Vector3 XYX
    {
        get
        {
            return new Vector3(this.X, this.Y, this.X);
        }
    }

    [Swizzle]
    public Vector3 YXX
    {
        get
        {
            return new Vector3(this.Y, this.X, this.X);
        }
    }

    [Swizzle]
    public Vector3 XXZ
    {
        get
        {
            return new Vector3(this.X, this.X, this.Z);
        }
    }

    [Swizzle]
    public Vector3 XZX
    {
        get
        {
            return new Vector3(this.X, this.Z, this.X);
        }
    }

    [Swizzle]
    public Vector3 ZXX
    {
        get
        {
            return new Vector3(this.Z, this.X, this.X);
        }
    }

    [Swizzle]
    public Vector3 YYX
    {
        get
        {
            return new Vector3(this.Y, this.Y, this.X);
        }
    }

    [Swizzle]
    public Vector3 YXY
    {
        get
        {
            return new Vector3(this.Y, this.X, this.Y);
        }
    }

    [Swizzle]
    public Vector3 XYY
    {
        get
        {
            return new Vector3(this.X, this.Y, this.Y);
        }
    }

    [Swizzle]
    public Vector3 YYZ
    {
        get
        {
            return new Vector3(this.Y, this.Y, this.Z);
        }
    }

    [Swizzle]
    public Vector3 YZY
    {
        get
        {
            return new Vector3(this.Y, this.Z, this.Y);
        }
    }

    [Swizzle]
    public Vector3 ZYY
    {
        get
        {
            return new Vector3(this.Z, this.Y, this.Y);
        }
    }

    [Swizzle]
    public Vector3 ZZX
    {
        get
        {
            return new Vector3(this.Z, this.Z, this.X);
        }
    }

    [Swizzle]
    public Vector3 ZXZ
    {
        get
        {
            return new Vector3(this.Z, this.X, this.Z);
        }
    }

    [Swizzle]
    public Vector3 XZZ
    {
        get
        {
            return new Vector3(this.X, this.Z, this.Z);
        }
    }

    [Swizzle]
    public Vector3 ZZY
    {
        get
        {
            return new Vector3(this.Z, this.Z, this.Y);
        }
    }

    [Swizzle]
    public Vector3 ZYZ
    {
        get
        {
            return new Vector3(this.Z, this.Y, this.Z);
        }
    }

    [Swizzle]
    public Vector3 YZZ
    {
        get
        {
            return new Vector3(this.Y, this.Z, this.Z);
        }
    }


    /// <summary>
    /// Adds component by component. For example, (1, 2, 3) + (4, 5, 6) gives (5, 7, 9).
    /// </summary>
    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
        Vector3 c = a;
        return new Vector3(c.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }


    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
        Vector3 c = a;
        return new Vector3(c.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }


    public static Vector3 operator -(Vector3 a)
    {
        Vector3 c = a;
        return new Vector3(-c.X, -a.Y, -a.Z);
    }


    /// <summary>
    /// Adds the same scalar to every component. For example, (1, 2, 3) + 1 gives (2, 3, 4).
    /// </summary>
    public static Vector3 operator +(Vector3 a, float b)
    {
        Vector3 c = a;
        return new Vector3(c.X + b, a.Y + b, a.Z + b);
    }


    public static Vector3 operator -(Vector3 a, float b)
    {
        Vector3 c = a;
        return new Vector3(c.X - b, a.Y - b, a.Z - b);
    }


    public static Vector3 operator *(Vector3 a, float b)
    {
        Vector3 c = a;
        return new Vector3(c.X * b, a.Y * b, a.Z * b);
    }


    /// <summary>
    /// Gives the same result as the vector * scalar overload, so either operand order can be used.
    /// </summary>
    public static Vector3 operator *(float a, Vector3 b)
    {
        Vector3 c = b;
        return new Vector3(c.X * a, b.Y * a, b.Z * a);
    }

    /// <summary>
    /// Only a boxed Vector3 can compare equal. Any other type, or null, gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        object other = obj;
        if (other is Vector3)
        {
            Vector3 self = this;
            return self == (Vector3)other;
        }
        return false;
    }

    /// <summary>
    /// Uses exact float comparison with no tolerance. A vector holding NaN is therefore never equal
    /// to itself, and 0 and -0 compare equal.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b)
    {
        Vector3 c = a;
        return c.X == b.X && a.Y == b.Y && a.Z == b.Z;
    }

    public static bool operator !=(Vector3 a, Vector3 b)
    {
        Vector3 c = a;
        // Returns the exact negation of ==, so for any pair exactly one of the two operators is
        // true.
        return c.X != b.X || a.Y != b.Y || !(a.Z == b.Z);
    }

    /// <summary>
    /// Passes the hashes of X, Y and Z, in that order, to HashCombiner.ComputeHash.
    /// </summary>
    public override int GetHashCode()
    {
        int[] hashes = new int[3];
        hashes[0] = this.X.GetHashCode();
        hashes[1] = this.Y.GetHashCode();
        hashes[2] = this.Z.GetHashCode();
        return HashCombiner.ComputeHash(hashes);
    }


    public float LengthSquared()
    {
        return this.X * this.X + this.Y * this.Y + this.Z * this.Z;
    }


    /// <summary>
    /// The sum of squares is computed in float and then square-rooted in double. For example, (3,
    /// 4, 0) gives 5.
    /// </summary>
    public float Length()
    {
        return (float)Math.Sqrt((double)(this.X * this.X + this.Y * this.Y + this.Z * this.Z));
    }

    public float DistanceSquared(Vector3 other)
    {
        // The result is the same whichever of the two vectors is subtracted from the other,
        // because the length ignores direction.
        return (other - this).LengthSquared();
    }

    public float Distance(Vector3 other)
    {
        return (other - this).Length();
    }

    public float Dot(Vector3 other)
    {
        return this.X * other.X + this.Y * other.Y + this.Z * other.Z;
    }


    /// <summary>
    /// Computes (aY·bZ − aZ·bY, aZ·bX − aX·bZ, aX·bY − aY·bX). For example, (1, 0, 0) × (0, 1, 0)
    /// gives (0, 0, 1). Swapping a and b flips the sign.
    /// </summary>
    public static Vector3 Cross(Vector3 a, Vector3 b)
    {
        Vector3 c = a;
        return new Vector3(-c.Z * b.Y + a.Y * b.Z, a.Z * b.X - a.X * b.Z, -a.Y * b.X + a.X * b.Y);
    }


    /// <summary>
    /// Uses the same formula as Cross but writes into result and creates no new value. Because a
    /// and b are passed by value, result may be the same variable as either input.
    /// </summary>
    public static void CrossInto(Vector3 a, Vector3 b, ref Vector3 result)
    {
        result.X = -a.Z * b.Y + a.Y * b.Z;
        result.Y = a.Z * b.X - a.X * b.Z;
        result.Z = -a.Y * b.X + a.X * b.Y;
    }

    public static float Dot(Vector3 a, Vector3 b)
    {
        return a.Dot(b);
    }

    /// <summary>
    /// Divides each component by the length. A zero-length input uses a factor of 0 and returns the
    /// zero vector instead of NaN. For example, (0, 3, 4) gives (0, 0.6, 0.8).
    /// </summary>
    public static Vector3 Normalized(Vector3 a)
    {
        float length = a.Length();
        float num = (length == 0f) ? 0f : (1f / length);
        return new Vector3(a.X * num, a.Y * num, a.Z * num);
    }

    /// <summary>
    /// Changes this vector in place and then returns a copy of it. If it is called on a temporary
    /// copy, such as a property result, only that copy changes.
    /// </summary>
    public Vector3 Normalize()
    {
        float length = this.Length();
        float num = (length == 0f) ? 0f : (1f / length);
        this.X *= num;
        this.Y *= num;
        this.Z *= num;
        return this;
    }

    /// <summary>
    /// The blend is not clamped, so values outside 0 to 1 extrapolate. For example, a = (0, 0, 0),
    /// b = (10, 20, 30) and blend = 0.25 give (2.5, 5, 7.5).
    /// </summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float blend)
    {
        Vector3 c = a;
        return c * (1f - blend) + b * blend;
    }

    /// <summary>
    /// Picks each component separately, so the result can mix parts of a and b. For example, (1, 5,
    /// 3) and (4, 2, 6) give (1, 2, 3).
    /// </summary>
    public static Vector3 Min(Vector3 a, Vector3 b)
    {
        Vector3 c = a;
        return new Vector3(Math.Min(c.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
    }

    public static Vector3 Max(Vector3 a, Vector3 b)
    {
        Vector3 c = a;
        return new Vector3(Math.Max(c.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
    }

    public bool HasInvalidComponent()
    {
        // Returns true when any component is NaN or infinite, so a vector of finite components
        // gives false.
        return float.IsNaN(this.X) || float.IsInfinity(this.X) || (float.IsNaN(this.Y) || float.IsInfinity(this.Y)) || (float.IsNaN(this.Z) || float.IsInfinity(this.Z));
    }

    public static Vector3 Parse(string s)
    {
        try
        {
            Vector3 result = default(Vector3);
            // Any parts after the third are ignored. Fewer than three parts make the indexing
            // throw, which the catch below turns into the ArgumentException.
            string[] parts = s.Split(separators);
            // Uses the same Cultures.Numbers setting as ToString, so decimal separators are read
            // under that culture.
            result.X = float.Parse(parts[0], Cultures.Numbers);
            result.Y = float.Parse(parts[1], Cultures.Numbers);
            result.Z = float.Parse(parts[2], Cultures.Numbers);
            return result;
        }
        catch
        {
        }
        // Reached only when parsing failed. Any exception, including one from a null input, is
        // swallowed and replaced by this ArgumentException, which includes the input text.
        throw new ArgumentException(StringTable.kjf(1874173996) + s + StringTable.kjf(1874181868));
    }
}
