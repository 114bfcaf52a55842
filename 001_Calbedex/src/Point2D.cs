/*
 * Defines a mutable struct of two doubles used as a 2D point or vector. It provides arithmetic
 * operators, exact component-wise equality and X-then-Y ordering, and geometry helpers for length,
 * distance, rotation, angles and interpolation. Swizzle properties build Point2D and Vector3
 * values from the components. ToString and Parse round-trip the text form "X Y" in invariant
 * culture. Rotate, RotateAround, Normalize and Round change the struct in place, so calling them
 * on a copy, such as a property result, changes only that copy.
 */
using System;
using System.Runtime.Serialization;

/*
    A generic 2D vector with value-semantics. In this project it is used to
    represent 2D vectors & 2D points. */
public struct Point2D : IComparable<Point2D>
{
    public double X;
    public double Y;

    public Point2D(double xVal, double yVal)
    {
        this.X = xVal;
        this.Y = yVal;
    }

    public Point2D(Point2D newV)
    {
        this.X = newV.X;
        this.Y = newV.Y;
    }

    // These vectors might be part of (x, y) or (row, column). CompareTo
    // will check X and then check Y.
    public int CompareTo(Point2D v)
    {
        // Compares lexicographically; (1,5) against (1,3) gives 1, and (0,9) against (1,0) gives
        // -1. Every comparison with NaN is false, so a NaN component makes both orders return -1.
        if(this.X > v.X)
        {
            return 1;
        }
        else if(this.X == v.X)
        {
            if(this.Y > v.Y)
            {
                return 1;
            }
            if(this.Y == v.Y)
            {
                return 0;
            }
        }

        return -1;
    }

    public static Point2D Zero()
    {
        return new Point2D(0, 0);
    }

    public Float2 ToFloatVector()
    { return new Float2((float)this.X, (float)this.Y); }

    public Point2D Abs()
    {
        return new Point2D(Math.Abs(this.X), Math.Abs(this.Y));
    }

    public override string ToString()
    {
        // A single space separates the parts, which is the form Parse splits on; (1.5,-2) becomes
        // "1.5 -2".
        return this.X.ToString(Cultures.Invariant) + " " + this.Y.ToString(Cultures.Invariant);
    }

    public string Format(string s)
    {
        // The format string applies to both components; "F2" turns (1.5,-2) into "1.50 -2.00".
        return this.X.ToString(s, Cultures.Invariant) + " " + this.Y.ToString(s, Cultures.Invariant);
    }

    [IgnoreDataMember]
    [Swizzle]
    public Point2D Value
    {
        get
        {
            return this;
        }
        set
        {
            // Assigning to this replaces both fields of the struct at once.
            this = value;
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Point2D Swapped
    {
        get
        {
            return new Point2D(this.Y, this.X);
        }
        set
        {
            // Setting Swapped to (1,2) leaves X=2 and Y=1, so reading Swapped afterwards gives
            // (1,2) back.
            this.Y = value.X;
            this.X = value.Y;
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Point2D XX
    {
        get
        {
            return new Point2D(this.X, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Point2D YY
    {
        get
        {
            return new Point2D(this.Y, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XXY
    {
        get
        {
            // The letters give the order in which components are copied; (3,4).XXY is (3,3,4).
            return new Vector3(this.X, this.X, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XYX
    {
        get
        {
            return new Vector3(this.X, this.Y, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YXX
    {
        get
        {
            return new Vector3(this.Y, this.X, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YYX
    {
        get
        {
            return new Vector3(this.Y, this.Y, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YXY
    {
        get
        {
            return new Vector3(this.Y, this.X, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XYY
    {
        get
        {
            return new Vector3(this.X, this.Y, this.Y);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XXX
    {
        get
        {
            return new Vector3(this.X, this.X, this.X);
        }
    }

    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YYY
    {
        get
        {
            return new Vector3(this.Y, this.Y, this.Y);
        }
    }

    /* Vector addition, subtraction, negation. */
    public static Point2D operator +(Point2D a, Point2D b)
    {
        return new Point2D(a.X + b.X, a.Y + b.Y);
    }

    public static Point2D operator -(Point2D a, Point2D b)
    {
        return new Point2D(a.X - b.X, a.Y - b.Y);
    }

    public static Point2D operator -(Point2D a)
    {
        return new Point2D(-a.X, -a.Y);
    }

    public static Point2D operator *(Point2D a, double b)
    {
        return new Point2D(a.X * b, a.Y * b);
    }

    public static Point2D operator *(Point2D a, Point2D b)
    {
        // This operator multiplies component-wise and is not a dot product; (2,3)*(4,5) is (8,15).
        return new Point2D(a.X * b.X, a.Y * b.Y);
    }

    public static Point2D operator /(Point2D a, double b)
    {
        return new Point2D(a.X / b, a.Y / b);
    }

    public static Point2D operator /(Point2D a, Point2D b)
    {
        // A zero divisor follows double rules and yields infinity or NaN instead of throwing.
        return new Point2D(a.X / b.X, a.Y / b.Y);
    }

    public override bool Equals(object obj)
    {
        // A null or any non-Point2D argument returns false before the cast is attempted.
        if (!(obj is Point2D))
        {
            return false;
        }

        return this == (Point2D)obj;
    }

    public static bool operator ==(Point2D a, Point2D b)
    {
        // Comparison is exact, so values that differ only by rounding are unequal, and a point
        // with a NaN component is never equal to itself.
        if (a.X == b.X)
        {
            return a.Y == b.Y;
        }

        return false;
    }

    public static bool operator !=(Point2D a, Point2D b)
    {
        if (a.X == b.X)
        {
            return !(a.Y == b.Y);
        }

        return true;
    }

    public override int GetHashCode()
    {
        int[] hashCodes = new int[2];
        hashCodes[0] = this.X.GetHashCode();
        hashCodes[1] = this.Y.GetHashCode();
        return HashCombiner.ComputeHash(hashCodes);
    }
    // Checks if any X and Y give us a valid number. [IsNotANumber,
    // IsNotInfinity].
    public bool IsFinite()
    {
        // Returns true only when neither component is NaN, positive infinity or negative infinity.
        return !(double.IsNaN(this.X) || double.IsInfinity(this.X) ||
            double.IsNaN(this.Y) || double.IsInfinity(this.Y));
    }

    // Returns: Returns the vector's squared length.
    public double LengthSquared()
    {
        return (this.X * this.X) + (this.Y * this.Y);
    }

    public double Length()
    {
        return Math.Sqrt((this.X * this.X) + (this.Y * this.Y));
    }

    /*  Returns: Returns the squared distance from this, to the passed in vector.*/
    public double DistanceSquaredTo(Point2D p)
    {
        return (p - this).LengthSquared();
    }

    public double DistanceTo(Point2D p)
    {
        return (p - this).Length();
    }

    // Returns the 2D angle between the x-Axis and the vector. In Radians.
    public double PolarAngle()
    {
        // Atan2 returns values in (-π, π]; adding 2π and taking the remainder maps them into [0,
        // 2π). For (0,-1), -π/2 becomes 3π/2, and (1,0) gives 0.
        return (Math.Atan2(this.Y, this.X) + (Math.PI * 2)) % (Math.PI * 2);
    }

    /*
    * Calculates the dot product, which is equal to FlX1 * FlX2 + FlY1 *
    * FlY2.
    */
    public double Dot(Point2D v)
    {
        return (this.X * v.X) + (this.Y * v.Y);
    }

    /* Apply a delegate to both coordinates. Return true if any returned true. */
    public bool Any(Func<double, bool> f)
    {
        // This short-circuits, so f is not called on Y when it returns true for X.
        if (f(this.X))
        { return true; }

        return f(this.Y);
    }

    /* Apply a delegate to both coordinates. Return true if all returned true. */
    public bool All(Func<double, bool> f)
    {
        // This short-circuits, so f is not called on Y when it returns false for X.
        if (f(this.X))
        { return f(this.Y); }

        return false;
    }

    public static double Cross(Point2D a, Point2D b)
    {
        // This is the z part of the 3D cross product. It is positive when b lies counterclockwise
        // from a; (1,0)×(0,1) is 1.
        return (a.X * b.Y) - (a.Y * b.X);
    }

    public static double Dot(Point2D a, Point2D b)
    {
        return b.Dot(a);
    }


    public void Rotate(double rad)
    {
        // The old X is kept because X is overwritten before Y's formula needs it; rotating (1,0)
        // by π/2 gives about (0,1).
        double prevX = this.X;
        this.X = (Math.Cos(rad) * prevX) - (Math.Sin(rad) * this.Y);
        this.Y = (Math.Sin(rad) * prevX) + (Math.Cos(rad) * this.Y);
    }


    public void RotateAround(double rad, Point2D c)
    {
        double prevX = this.X;
        // This shifts the point so c is the origin, rotates it, then shifts it back, in the same
        // way as Rotate.
        this.X = (Math.Cos(rad) * (prevX - c.X)) - (Math.Sin(rad) *
            (this.Y - c.Y)) + c.X;
        this.Y = (Math.Sin(rad) * (prevX - c.X)) + (Math.Cos(rad) *
            (this.Y - c.Y)) + c.Y;
    }

    public Point2D RotatedAround(double rad, Point2D c)
    {
        double x, y = 0;

        double prevX = this.X;
        // The formula is the same as RotateAround, but the result goes into a new point and this
        // one is left unchanged.
        x = (Math.Cos(rad) * (prevX - c.X)) - (Math.Sin(rad) * (this.Y -
            c.Y)) + c.X;
        y = (Math.Sin(rad) * (prevX - c.X)) + (Math.Cos(rad) * (this.Y -
            c.Y)) + c.Y;
        return new Point2D(x, y);
    }

    public void Round(int precision)
    {
        // Math.Round with a digit count rounds midpoints to even and throws when precision is
        // outside 0 to 15.
        this.X = Math.Round(this.X, precision);
        this.Y = Math.Round(this.Y, precision);
    }

    public static Point2D Normalized(Point2D vector)
    {
        double length = vector.Length();
        // A zero-length vector yields (0,0) instead of dividing by zero.
        double l = (length == 0) ? 0 : 1 / length;
        return new Point2D(vector.X * l, vector.Y * l);
    }


    public static double Distance(Point2D a, Point2D b)
    {
        Point2D v = b - a;
        return Math.Sqrt((v.X * v.X) + (v.Y * v.Y));
    }


    public static Point2D Lerp(Point2D a, Point2D b, double num)
    {
        // num is clamped to [0,1], so there is no extrapolation; Lerp((0,0),(10,20),0.25) gives
        // (2.5,5), and a num of 2 returns b.
        num = Math.Min(Math.Max(num, 0), 1);
        return (a * (1 - num)) + (b * num);
    }

    public void Normalize()
    {
        double length = this.Length();
        double l = (length == 0) ? 0 : 1 / length;
        this.X *= l;
        this.Y *= l;
    }


    public static double AngleBetween(Point2D c, Point2D b, Point2D a)
    {
        // n1 runs from c to b and n2 from b to a, so the result is the turn at b, in [-π, π]. For
        // c=(0,0), b=(1,0), a=(1,1) the dot is 0 and the cross is positive, which gives π/2; a
        // straight line gives 0.
        Point2D n1 = Normalized(b - c);
        Point2D n2 = Normalized(a - b);

        // Rounding can push the dot product slightly past ±1, where Acos would return NaN, so it
        // is clamped first.
        double angle = Math.Acos(Math.Min(Math.Max(n1.Dot(n2), -1), 1));

        if (Cross(n1, n2) < 0)
            angle = -angle;
        return angle;
    }

    public static Point2D Parse(string vectorString)
    {
        try
        {
            // The string splits at the first space into the X and Y text; "1.5 -2" gives (1.5,-2).
            // A null string, a string with no space, or an unparsable number all end in the
            // ArgumentException below.
            int index = vectorString.IndexOf(' ');
            if (index != -1)
            {
                var x = double.Parse(vectorString.Substring(0, index), Cultures.Invariant);
                var y = double.Parse(vectorString.Substring(index + 1, vectorString.Length - (index + 1)), Cultures.Invariant);
                return new Point2D(x, y);
            }
        }
        catch { }
        throw new ArgumentException("Cannot parse string to vector XY: " + vectorString);
    }
}
