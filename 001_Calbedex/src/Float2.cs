/*
 * A two-component single-precision vector value type with componentwise arithmetic, length,
 * distance, dot, cross and angle helpers, and swizzle properties that build new Float2 or Vec3
 * values from its components. Most members return new values, but Rotate, Normalize and the Self
 * and Swapped setters change the instance in place, so calling them on a copy changes only that
 * copy. Equality compares both components exactly, and GetHashCode passes the two component hashes
 * to HashCombiner. Text goes through Culture.InvariantCulture2, but ToString writes "X, Y" while
 * Parse expects "X Y".
 */
using System;
using System.Runtime.CompilerServices;

public struct Float2
{
    public float X;
    public float Y;
    public Float2(float a, float b)
    {
        this.X = a;
        this.Y = b;
    }
    /// <summary>
    /// Narrows each double component of the point to float, so precision beyond float range or
    /// digits is lost.
    /// </summary>
    [Obsolete("Use Double2.ToFloat2 instead to be more explicit")]
    public Float2(Point2D a)
    {
        this.X = (float)a.X;
        this.Y = (float)a.Y;
    }
    public static Float2 Zero()
    {
        return new Float2(0f, 0f);
    }
    public Point2D ToDouble2()
    {
        return new Point2D((double)this.X, (double)this.Y);
    }
    public override string ToString()
    {
        return this.X.ToString(Culture.InvariantCulture2) + ", " + this.Y.ToString(Culture.InvariantCulture2);
    }
    public string ToFormattedString(string a)
    {
        return this.X.ToString(a, Culture.InvariantCulture2) + ", " + this.Y.ToString(a, Culture.InvariantCulture2);
    }
    /// <summary>
    /// The getter returns a copy, and the setter replaces both components at once.
    /// </summary>
    [bgt]
    public Float2 Self
    {
        get
        {
            Float2 x = this;
            return x;
        }
        set
        {
            Float2 xy = value;
            this = xy;
        }
    }
    [bgt]
    public Float2 Swapped
    {
        get
        {
            return new Float2(this.Y, this.X);
        }
        // Stores the assigned value reversed: assigning (1, 2) leaves X = 2 and Y = 1.
        set
        {
            this.Y = value.X;
            this.X = value.Y;
        }
    }
    [bgt]
    public Float2 XX
    {
        get
        {
            return new Float2(this.X, this.X);
        }
    }
    [bgt]
    public Float2 YY
    {
        get
        {
            return new Float2(this.Y, this.Y);
        }
    }
    [bgt]
    public Vec3 XXY
    {
        get
        {
            return new Vec3(this.X, this.X, this.Y);
        }
    }
    [bgt]
    public Vec3 XYX
    {
        get
        {
            return new Vec3(this.X, this.Y, this.X);
        }
    }
    [bgt]
    public Vec3 YXX
    {
        get
        {
            return new Vec3(this.Y, this.X, this.X);
        }
    }
    [bgt]
    public Vec3 XYY
    {
        get
        {
            return new Vec3(this.X, this.Y, this.Y);
        }
    }
    [bgt]
    public Vec3 YXY
    {
        get
        {
            return new Vec3(this.Y, this.X, this.Y);
        }
    }
    [bgt]
    public Vec3 YYX
    {
        get
        {
            return new Vec3(this.Y, this.Y, this.X);
        }
    }
    [bgt]
    public Vec3 XXX
    {
        get
        {
            return new Vec3(this.X, this.X, this.X);
        }
    }
    [bgt]
    public Vec3 YYY
    {
        get
        {
            return new Vec3(this.Y, this.Y, this.Y);
        }
    }
    public static Float2 operator +(Float2 a, Float2 b)
    {
        return new Float2(a.X + b.X, a.Y + b.Y);
    }
    public static Float2 operator -(Float2 a, Float2 b)
    {
        return new Float2(a.X - b.X, a.Y - b.Y);
    }
    public static Float2 operator -(Float2 a)
    {
        return new Float2(-a.X, -a.Y);
    }
    public static Float2 operator *(Float2 a, float b)
    {
        return new Float2(a.X * b, a.Y * b);
    }
    public static Float2 operator *(Float2 a, Float2 b)
    {
        return new Float2(a.X * b.X, a.Y * b.Y);
    }
    /// <summary>
    /// Float division never throws, so a zero divisor component yields infinity or NaN in that
    /// component.
    /// </summary>
    public static Float2 operator /(Float2 a, Float2 b)
    {
        return new Float2(a.X / b.X, a.Y / b.Y);
    }
    public static Float2 operator /(Float2 a, float b)
    {
        return new Float2(a.X / b, a.Y / b);
    }
    public override bool Equals(object a)
    {
        if (!(a is Float2))
        {
            return false;
        }
        return this == (Float2)a;
    }
    /// <summary>
    /// Exact float comparison with no tolerance, so a NaN component makes a value unequal even to
    /// itself, and Equals behaves the same way.
    /// </summary>
    public static bool operator ==(Float2 a, Float2 b)
    {
        if (a.X == b.X)
        {
            return a.Y == b.Y;
        }
        return false;
    }
    public static bool operator !=(Float2 a, Float2 b)
    {
        if (a.X == b.X)
        {
            return !(a.Y == b.Y);
        }
        return true;
    }
    public override int GetHashCode()
    {
        int[] array = new int[2];
        array[0] = this.X.GetHashCode();
        array[1] = this.Y.GetHashCode();
        int num = HashCombiner.ComputeHash(array);
        return num;
    }
    /// <summary>
    /// Returns false if either component is NaN or positive or negative infinity.
    /// </summary>
    public bool IsFinite()
    {
        bool flag = default(bool);
        bool num = float.IsNaN(this.X) || float.IsInfinity(this.X);
        bool flag2 = float.IsNaN(this.Y) || float.IsInfinity(this.Y);
        flag = flag2;
        if (!num)
        {
            return !flag;
        }
        return false;
    }
    public float SquaredLength()
    {
        float x = this.X * this.X + this.Y * this.Y;
        return x;
    }
    public float Length()
    {
        // The sum of squares is computed in float before the square root, so large components can
        // overflow to infinity; (3, 4) gives 25 and then 5.
        float x = (float)Math.Sqrt((double)(this.X * this.X + this.Y * this.Y));
        return x;
    }
    public float DistanceSquaredTo(Float2 a)
    {
        return (a - this).SquaredLength();
    }
    public float DistanceTo(Float2 a)
    {
        return (a - this).Length();
    }
    public float Dot(Float2 a)
    {
        float x = this.X * a.X + this.Y * a.Y;
        return x;
    }
    public static float Cross(Float2 a, Float2 b)
    {
        float num = a.X * b.Y - a.Y * b.X;
        return num;
    }
    public static float Dot(Float2 a, Float2 b)
    {
        float x = a.Dot(b);
        return x;
    }
    public static Float2 Lerp(Float2 a, Float2 b, float t)
    {
        // t is not clamped, so values outside 0..1 extrapolate: a = (0, 0), b = (1, 1), t = 2
        // gives (2, 2).
        Float2 x = a * (1f - t) + b * t;
        return x;
    }
    /// <summary>
    /// Rotates by angle radians using the standard rotation formula; X is saved first because the
    /// new Y needs the old X. For example, (1, 0) rotated by π/2 gives roughly (0, 1).
    /// </summary>
    public void Rotate(float angle)
    {
        float x = this.X;
        this.X = (float)Math.Cos((double)angle) * x - (float)Math.Sin((double)angle) * this.Y;
        this.Y = (float)Math.Sin((double)angle) * x + (float)Math.Cos((double)angle) * this.Y;
    }
    /// <summary>
    /// A zero-length input returns (0, 0) instead of dividing by zero and producing NaN.
    /// </summary>
    public static Float2 Normalized(Float2 a)
    {
        float num = a.Length();
        float num2 = (num == 0f) ? 0f : (1f / num);
        Float2 result = new Float2(a.X * num2, a.Y * num2);
        return result;
    }
    public static float DistanceSquared(Float2 from, Float2 to)
    {
        Float2 x = to - from;
        return x.X * x.X + x.Y * x.Y;
    }
    public void Normalize()
    {
        float num = Length();
        float num2 = (num == 0f) ? 0f : (1f / num);
        X *= num2;
        Y *= num2;
    }
    /// <summary>
    /// Signed turning angle at b from direction a→b to direction b→c, in radians from -π to π; a =
    /// (0, 0), b = (1, 0), c = (1, 1) gives dot 0, acos π/2, cross 1, so +π/2.
    /// </summary>
    public static float Angle(Float2 a, Float2 b, Float2 c)
    {
        Float2 x = Normalized(b - a);
        Float2 x2 = Normalized(c - b);
        // The dot product is clamped to [-1, 1] because rounding can push it slightly outside,
        // where Acos returns NaN.
        float num = (float)Math.Acos(Math.Max(-1.0, Math.Min(1.0, (double)x.Dot(x2))));
        if (!(Cross(x, x2) < 0f))
        {
            return num;
        }
        return 0f - num;
    }
    /// <summary>
    /// Splits at the first space only, so extra spaces leave text that float.Parse rejects.
    /// </summary>
    public static Float2 Parse(string a)
    {
        int num = default(int);
        Float2 result = default(Float2);
        // Every exception here is swallowed, including a null input or an unparsable number, so
        // all failures end in the same ArgumentException.
        try
        {
            int num2 = a.IndexOf(' ');
            num = num2;
            if (num != -1)
            {
                float x = float.Parse(a.Substring(0, num), Culture.InvariantCulture2);
                float num3 = float.Parse(a.Substring(num + 1, a.Length - (num + 1)), Culture.InvariantCulture2);
                float y2 = num3;
                Float2 float2 = new Float2(x, y2);
                Float2 float3 = float2;
                result = float3;
                return result;
            }
        }
        catch
        {
        }
        // Reached when the input has no space or when either number failed to parse.
        throw new ArgumentException("Expected 2 floats separated by space, got " + a + " instead.");
    }
}
