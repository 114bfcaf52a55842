using System;

public struct Float2
{
    public float X, Y;
    public Float2(float x, float y)
    {
        this.X=x;
        this.Y=y;
    }
    /// <summary>
    /// Obsolete constructor that narrows each double component of a Point2D2 to float, so precision
    /// beyond float is lost.
    /// </summary>
    [Obsolete("Use Double2.ToFloat2 instead to be more explicit", false)]
    public Float2(Point2D2 d)
    {
        this.X=(float) d.X;
        this.Y=(float) d.Y;
    }
    public static Float2 Zero()
     =>new Float2(0, 0);
    public Point2D2 ToDouble2()
     =>new Point2D2(X, (double) Y);
    /// <summary>
    /// Both components use Culture.DecimalCulture and are joined by a looked-up separator string,
    /// so the output does not depend on the current thread culture.
    /// </summary>
    public override string ToString()
     =>X.ToString(Culture.DecimalCulture)+ResourceStringLoader.LookupString(1372535064)+Y.ToString(Culture.DecimalCulture);
    public string Format(string format)
     =>X.ToString(format, Culture.DecimalCulture)+ResourceStringLoader.LookupString(1372535064)+Y.ToString(format, Culture.DecimalCulture);
    [Ignore]
    public Float2 Value
    {
        get
        {
            return this;
        }
        set
        {
            Float2 f=value;
            this=f;
        }
    }
    /// <summary>
    /// The getter returns a new value with X and Y exchanged; the setter writes the given value's
    /// components back crossed, so assigning (a, b) stores X=b, Y=a.
    /// </summary>
    [Ignore]
    public Float2 Swapped
    {
        get
        {
            return new Float2(Y, X);
        }
        set
        {
            X=value.Y;
            Y=value.X;
        }
    }
    /// <summary>
    /// These swizzle getters copy components into new Float2 or Vector32 values and leave this
    /// instance unchanged.
    /// </summary>
    [Ignore]
    public Float2 XX
    {
        get
        {
            return new Float2(X, X);
        }
    }
    [Ignore]
    public Float2 YY
    {
        get
        {
            return new Float2(Y, Y);
        }
    }
    [Ignore]
    public Vector32 XXY
    {
        get
        {
            return new Vector32(X, X, Y);
        }
    }
    [Ignore]
    public Vector32 XYX
    {
        get
        {
            return new Vector32(X, Y, X);
        }
    }
    [Ignore]
    public Vector32 YXX
    {
        get
        {
            return new Vector32(Y, X, X);
        }
    }
    [Ignore]
    public Vector32 YYX
    {
        get
        {
            return new Vector32(Y, Y, X);
        }
    }
    [Ignore]
    public Vector32 YXY
    {
        get
        {
            return new Vector32(Y, X, Y);
        }
    }
    [Ignore]
    public Vector32 XYY
    {
        get
        {
            return new Vector32(X, Y, Y);
        }
    }
    [Ignore]
    public Vector32 XXX
    {
        get
        {
            return new Vector32(X, X, X);
        }
    }
    [Ignore]
    public Vector32 YYY
    {
        get
        {
            return new Vector32(Y, Y, Y);
        }
    }
    public static Float2 operator +(Float2 a, Float2 b)
     =>new Float2(a.X+b.X, a.Y+b.Y);
    public static Float2 operator -(Float2 a, Float2 b)
     =>new Float2(a.X-b.X, a.Y-b.Y);
    public static Float2 operator -(Float2 a)
     =>new Float2(-a.X, -a.Y);
    public static Float2 operator *(Float2 a, float s)
     =>new Float2(a.X*s, a.Y*s);
    public static Float2 operator *(Float2 a, Float2 s)
     =>new Float2(a.X*s.X, a.Y*s.Y);
    public static Float2 operator /(Float2 a, Float2 s)
     =>new Float2(a.X/s.X, a.Y/s.Y);
    public static Float2 operator /(Float2 a, float s)
     =>new Float2(a.X/s, a.Y/s);
    /// <summary>
    /// Equality compares fields with float ==, so a value holding NaN never equals itself.
    /// </summary>
    public override bool Equals(object o)
    {
        if (!(o is Float2))
            return false;
        return this==(Float2) o;
    }
    public static bool operator==(Float2 a, Float2 b)
     =>a.X==b.X&&a.Y==b.Y;
    public static bool operator !=(Float2 a, Float2 b)
     =>a.X!=b.X||a.Y!=b.Y;
    /// <summary>
    /// Combines the two component hashes through HashCalculator2 rather than a local formula.
    /// </summary>
    public override int GetHashCode()
    {
        int[] hc={X.GetHashCode(), Y.GetHashCode()};
        return HashCalculator2.ComputeHash(hc);
    }
    public bool IsFinite()
    {
        bool xValid=!float.IsNaN(X)&&!float.IsInfinity(X);
        bool yValid=!float.IsNaN(Y)&&!float.IsInfinity(Y);
        return yValid&&xValid;
    }
    /// <summary>
    /// Skips the square root, so comparing distances this way is cheaper than calling Length.
    /// </summary>
    public float LengthSquared()
     =>X*X+Y*Y;
    public float Length()
     =>(float) Math.Sqrt(X*X+Y*Y);
    public float DistanceTo(Float2 b)
     =>(b-this).Length();
    public float DistanceSquared(Float2 b)
     =>(b-this).LengthSquared();
    public float Dot(Float2 b)
     =>X*b.X+Y*b.Y;
    /// <summary>
    /// Returns the z part of the 3D cross product; for a=(1,0) and b=(0,1) this gives 1*1-0*0=1,
    /// positive when b turns counterclockwise from a.
    /// </summary>
    public static float Cross(Float2 a, Float2 b)
     =>a.X*b.Y-a.Y*b.X;
    public static float Dot(Float2 a, Float2 b)
     =>a.Dot(b);
    /// <summary>
    /// With a=0 this gives x and with a=1 it gives y; a is not clamped, so values outside [0,1]
    /// extrapolate.
    /// </summary>
    public static Float2 Lerp(Float2 x, Float2 y, float a)
     =>x*(1f-a)+y*a;
    public void Rotate(float r)
    {
        // The old X is kept because X is overwritten before Y is computed; rotating (1,0) by π/2
        // gives about (0,1).
        float px=X;
        X=(float) Math.Cos(r)*px-(float) Math.Sin(r)*Y;
        Y=(float) Math.Sin(r)*px+(float) Math.Cos(r)*Y;
    }
    public static Float2 Normalized(Float2 a)
    {
        float mag=a.Length();
        // A zero-length input yields (0,0) instead of dividing by zero.
        float n=mag==0f?0f:1f/mag;
        return new Float2(a.X*n, a.Y*n);
    }
    public static float DistanceSquared(Float2 a, Float2 b)
    {
        Float2 p=b-a;
        return p.X*p.X+p.Y*p.Y;
    }
    public void Normalize()
    {
        float mag=Length();
        float n=mag==0f?0f:1f/mag;
        X*=n;
        Y*=n;
    }
    /// <summary>
    /// Measures the turn from direction so→a to direction a→b; so=(0,0), a=(1,0), b=(1,1) gives
    /// vs=(1,0), va=(0,1), dot 0, angle π/2, and a positive cross keeps it +π/2.
    /// </summary>
    public static float SignedAngle(Float2 so, Float2 a, Float2 b)
    {
        Float2 vs=Normalized(a-so);
        Float2 va=Normalized(b-a);
        // The dot product is clamped to [-1,1] because rounding can push it just outside, and Acos
        // would then return NaN.
        float angle=(float) Math.Acos(Math.Max(-1.0, Math.Min(1.0, vs.Dot(va))));
        float res=Cross(vs, va)<0f?-angle:angle;
        return res;
    }
    public static Float2 Parse(string val)
    {
        try
        {
            // Only the first space splits the text; everything after it must parse as one float,
            // so "1 2 3" fails.
            int p=val.IndexOf(' ');
            if (p!=-1)
            {
                float x=float.Parse(val.Substring(0, p), Culture.DecimalCulture);
                float y=float.Parse(val.Substring(p+1, val.Length-(p+1)), Culture.DecimalCulture);
                Float2 r=new Float2(x, y);
                return r;
            }
        }
        catch
        {
        }
        // Reached when no space exists or either float.Parse throws, since the empty catch
        // swallows that exception.
        throw new ArgumentException(ResourceStringLoader.LookupString(1372473750)+val+ResourceStringLoader.LookupString(1372473702));
    }
}
