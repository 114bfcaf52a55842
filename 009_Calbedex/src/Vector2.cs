using System;
using System.Globalization;
using System.Runtime.Serialization;

public struct Vector2 : IComparable<Vector2>
{
    public double X;
    public double Y;

    public Vector2(double x, double y) { X = x; Y = y; }

    public Vector2(Vector2 p)
    {
        X = p.X;
        Y = p.Y;
    }

    /// <summary>
    /// Implementation of IComparable<Vector2>.CompareTo
    /// </summary>
    /// <param name="other">Vector2 to compare with</param>
    /// <returns>If X is greater than other.X, returns 1. If X is equal to other.X and Y is greater than other.Y, returns 1. Returns 0 if X and Y are equal to other.X and other.Y, respectively. Returns -1 otherwise.</returns>
    public int CompareTo(Vector2 other)
    {
        // Ordering is by X first and by Y only on ties. Any comparison with NaN is false, so a NaN
        // coordinate always falls through to -1, even when a vector is compared with itself.
        if (this.X > other.X) return 1;
        if (this.X == other.X)
            if (this.Y > other.Y) return 1;
            else if (this.Y == other.Y) return 0;
            else return -1;
        return -1;
    }

    /// <summary>
    /// Constructs a Vector2 with two 0 values
    /// </summary>
    public static Vector2 Zero()
    {
        return new Vector2(0, 0);
    }

    /// <summary>
    /// For rough plotting. Converts Vector2 into Float2
    /// </summary>
    /// <returns>Equivalent Float2 of this Vector2</returns>
    public Float2 ToPointF()
    {
        // The float conversion loses precision, which is acceptable only for plotting. Values
        // outside float range become infinity.
        return new Float2((float)X, (float)Y);
    }

    /// <summary>
    /// Returns the absolute value of this point
    /// </summary>
    /// <returns>Absolute copy of this Vector2</returns>
    public Vector2 Abs()
    {
        return new Vector2(Math.Abs(X), Math.Abs(Y));
    }

    /// <summary>
    /// Rotates the given vector by 90 degrees counterclockwise
    /// </summary>
    /// <param name="p">Vector2 to rotate</param>
    /// <returns>Vector2 perpendicular to p</returns>
    public static Vector2 Perpendicular(Vector2 p)
    {
        // For example, (1,0) becomes (0,1), which is a counterclockwise quarter turn.
        return new Vector2(-p.Y, p.X);
    }

    /// <summary>
    /// String representation of this point
    /// </summary>
    /// <returns>This point as a string</returns>
    public override string ToString()
    {
        // Invariant culture always uses '.' as the decimal mark, so the ',' separator cannot be
        // confused with it. Parse does not accept this comma format.
        return X.ToString(CultureInfo.InvariantCulture) + "," +
            Y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// String representation of this point
    /// </summary>
    /// <param name="format">Format for text, i.e. "E2"</param>
    /// <returns>This point as a string</returns>
    public string Format(string format)
    {
        return X.ToString(format, CultureInfo.InvariantCulture) + "," +
            Y.ToString(format, CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Gets or sets this point as a whole
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector2 Self
    {
        get { return this; }
        // Assigning to this replaces both fields at once. Like any setter on a struct, it only
        // affects a variable, not a copy returned from a method or property.
        set { this = value; }
    }

    /// <summary>
    /// Gets a Vector2 XX
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector2 XX
    {
        get { return new Vector2(X, X); }
    }

    /// <summary>
    /// Gets or sets a Vector2 YX
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector2 Swapped
    {
        get { return new Vector2(Y, X); }
        // The incoming X goes to Y and the incoming Y goes to X, mirroring the getter.
        set { Y = value.X; X = value.Y; }
    }

    /// <summary>
    /// Gets a Vector2 YY
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector2 YY
    {
        get { return new Vector2(Y, Y); }
    }

    /// <summary>
    /// Gets a Vector32 XXX
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector32 XXX
    {
        get { return new Vector32(X, X, X); }
    }

    /// <summary>
    /// Gets a Vector32 XXY
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector32 XXY
    {
        get { return new Vector32(X, X, Y); }
    }

    /// <summary>
    /// Gets a Vector32 XYY
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector32 XYY
    {
        get { return new Vector32(X, Y, Y); }
    }

    /// <summary>
    /// Gets a Vector32 YYY
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector32 YYY
    {
        get { return new Vector32(Y, Y, Y); }
    }

    /// <summary>
    /// Gets a Vector32 YYX
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector32 YYX
    {
        get { return new Vector32(Y, Y, X); }
    }

    /// <summary>
    /// Gets a Vector32 YXX
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector32 YXX
    {
        get { return new Vector32(Y, X, X); }
    }

    /// <summary>
    /// Gets a Vector32 YXY
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector32 YXY
    {
        get { return new Vector32(Y, X, Y); }
    }

    /// <summary>
    /// Gets a Vector32 XYX
    /// </summary>
    [IgnoreDataMember]
    [Swizzle]
    public Vector32 XYX
    {
        get { return new Vector32(X, Y, X); }
    }

    // OPERATORS

    /// <summary>
    /// Adds two Vector2's together
    /// </summary>
    /// <returns>Vector2 with added values</returns>
    public static Vector2 operator +(Vector2 a, Vector2 b)
    {
        return new Vector2(a.X + b.X, a.Y + b.Y); // Add values
    }

    /// <summary>
    /// Subtracts two Vector2's together
    /// </summary>
    /// <returns>Vector2 with subtracted values</returns>
    public static Vector2 operator -(Vector2 a, Vector2 b)
    {
        return new Vector2(a.X - b.X, a.Y - b.Y);
    }

    /// <summary>
    /// Negates the given Vector2
    /// </summary>
    /// <param name="a">Vector2 to negate</param>
    /// <returns>Negated Vector2</returns>
    public static Vector2 operator -(Vector2 a)
    {
        return new Vector2(-a.X, -a.Y);
    }

    /// <summary>
    /// Multiplies a Vector2 by a multiplier
    /// </summary>
    /// <param name="a">Vector2</param>
    /// <param name="b">Multiplier</param>
    /// <returns>New Vector2 multiplied by a multiplier</returns>
    public static Vector2 operator *(Vector2 a, double b)
    {
        return new Vector2(a.X * b, a.Y * b);
    }

    /// <summary>
    /// Multiplies a Vector2 by another Vector2
    /// </summary>
    /// <param name="a">Base Vector2</param>
    /// <param name="b">Other Vector2</param>
    /// <returns>New Vector2 multiplied component-wise</returns>
    public static Vector2 operator *(Vector2 a, Vector2 b)
    {
        return new Vector2(a.X * b.X, a.Y * b.Y);
    }

    /// <summary>
    /// Divides a Vector2 a by a divisor b
    /// </summary>
    /// <param name="a">Base Vector2</param>
    /// <param name="b">Divisor</param>
    /// <returns>Quotient of Vector2 a and b</returns>
    public static Vector2 operator /(Vector2 a, double b)
    {
        // Dividing by zero yields infinity or NaN components rather than an exception.
        return new Vector2(a.X / b, a.Y / b);
    }

    /// <summary>
    /// Divides a Vector2 a and a Vector2 b
    /// </summary>
    /// <param name="a">Base Vector2</param>
    /// <param name="b">Divisor Vector2</param>
    /// <returns>Quotient of Vector2 a and Vector2 b</returns>
    public static Vector2 operator /(Vector2 a, Vector2 b)
    {
        // Division is component-wise. A zero component in b yields infinity or NaN rather than an
        // exception.
        return new Vector2(a.X / b.X, a.Y / b.Y);
    }

    /// <summary>
    /// Checks if two Vector2's are equal
    /// </summary>
    /// <param name="obj">Object to check against this Vector2</param>
    /// <returns>True if obj is equal to this Vector2, false otherwise</returns>
    public override bool Equals(object obj)
    {
        if (!(obj is Vector2)) { return false; }
        return this == (Vector2)obj;
    }

    /// <summary>
    /// Checks if Vector2 a and Vector2 b are identical
    /// </summary>
    /// <param name="a">First point to test</param>
    /// <param name="b">Second point to test</param>
    /// <returns>True if Vector2 a and Vector2 b are equal, false otherwise</returns>
    public static bool operator ==(Vector2 a, Vector2 b)
    {
        // This uses exact floating-point equality with no tolerance, so values that differ only by
        // rounding are unequal. NaN never equals itself, so a vector holding NaN is not equal to
        // itself under == or Equals.
        if (a.X == b.X)
        {
            return a.Y == b.Y;
        }

        return false;
    }

    /// <summary>
    /// Checks if Vector2 a and Vector2 b are not identical
    /// </summary>
    /// <param name="a">First Vector2 to check</param>
    /// <param name="b">Second Vector2 to check</param>
    /// <returns>True if Vector2 a and Vector2 b are not equal</returns>
    public static bool operator !=(Vector2 a, Vector2 b)
    {
        if (a.X == b.X)
        {
            return !(a.Y == b.Y);
        }

        return true;
    }

    /// <summary>
    /// Returns the hashcode for this point
    /// </summary>
    /// <returns>Integer representing hashcode of this point</returns>
    public override int GetHashCode()
    {
        // The hash is built from the same two coordinates that == compares, so equal vectors
        // always produce equal hashes.
        int[] hashCode = { X.GetHashCode(), Y.GetHashCode() };
        return HashCombiner.ComputeHash(hashCode);
    }

    /// <summary>
    /// Determines whether neither coordinate of this Vector2 is NaN or Infinity
    /// </summary>
    /// <returns>True if X and Y are valid, false otherwise</returns>
    public bool IsFinite()
    {
        // NaN and Infinity both count as invalid.
        if (Double.IsNaN(X) || Double.IsInfinity(X))
            return false;

        if (Double.IsNaN(Y) || Double.IsInfinity(Y))
            return false;

        return true;
    }

    /// <summary>
    /// Calculates the squared length of this Vector2
    /// </summary>
    /// <returns>Squared length of this Vector2</returns>
    public double LengthSquared()
    {
        return X * X + Y * Y;
    }

    /// <summary>
    /// Calculates the dot product of this Vector2 and another Vector2
    /// </summary>
    /// <param name="p">Vector2 to get dot product of</param>
    /// <returns>Dot product of this Vector2 and Vector2 p</returns>
    public double Dot(Vector2 p)
    {
        return X * p.X + Y * p.Y;
    }

    /// <summary>
    /// Calculates the length of this Vector2
    /// </summary>
    /// <returns>Length of this Vector2</returns>
    public double Length()
    {
        return Math.Sqrt(X * X + Y * Y);
    }

    /// <summary>
    /// Calculates the distance between this Vector2 and another Vector2
    /// </summary>
    /// <param name="p">Other Vector2</param>
    /// <returns>Distance between this Vector2 and Vector2 p</returns>
    public double DistanceTo(Vector2 p)
    {
        return (p - this).Length();
    }

    /// <summary>
    /// Calculates the squared distance between this Vector2 and another Vector2
    /// </summary>
    /// <param name="p">Other Vector2</param>
    /// <returns>Squared distance between this Vector2 and p</returns>
    public double DistanceSquaredTo(Vector2 p)
    {
        return (p - this).LengthSquared();
    }

    /// <summary>
    /// Calculates the angle of this Vector2 in radians, in the range [0, 2π)
    /// </summary>
    /// <returns>Angle in radians</returns>
    public double Angle()
    {
        // Atan2 returns values in (-π, π]. Adding 2π and taking the remainder maps them into [0,
        // 2π); for example (0,-1) gives -π/2 + 2π = 3π/2.
        return (Math.Atan2(Y, X) + 2 * Math.PI) % (2 * Math.PI);
    }

    /// <summary>
    /// Checks whether X or Y satisfies a predicate
    /// </summary>
    /// <param name="f">Function predicate, mapping a double to a boolean value</param>
    /// <returns>True is X or Y corresponds to the predicate, false otherwise</returns>
    public bool Any(Func<double, bool> f)
    {
        // The predicate is not called for Y when X already matches.
        if (f(X)) return true;
        if (f(Y)) return true;
        return false;

    }

    /// <summary>
    /// Checks whether both X any Y have a predicate set to true
    /// </summary>
    /// <param name="f">Function predicate, taking in a double and returning a boolean value</param>
    /// <returns>True is both X and Y correspond to the predicate, false otherwise</returns>
    public bool All(Func<double, bool> f)
    {
        // The && short-circuits, so f(Y) is skipped when f(X) is false.
        if (f(X) && (f(Y)))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Calculates the 2D cross product of two vectors
    /// </summary>
    /// <param name="p1">First Vector2</param>
    /// <param name="p2">Second Vector2</param>
    /// <returns>Cross product of p1 and p2</returns>
    public static double Cross(Vector2 p1, Vector2 p2)
    {
        // This is the z component of the 3D cross product. It is positive when p2 lies
        // counterclockwise from p1, and cross((1,0),(0,1)) = 1.
        return p1.X * p2.Y - p2.X * p1.Y;
    }

    /// <summary>
    /// Calculates the dot product of two vectors
    /// </summary>
    /// <param name="a">First Vector2</param>
    /// <param name="b">Second Vector2</param>
    /// <returns>Dot product of a and b</returns>
    public static double Dot(Vector2 a, Vector2 b)
    {
        return a.Dot(b);
    }

    /// <summary>
    /// Rotates this Vector2
    /// </summary>
    /// <param name="rotationAngle">Angle to rotate this Vector2 by (radians)</param>
    public void Rotate(double rotationAngle)
    {
        //(x> ,y> ) = (x*cosw–y*sinw, x*sinw+y*cosw)

        double xTemp = X;

        X = Math.Cos(rotationAngle) * xTemp - Math.Sin(rotationAngle) * Y;
        Y = Math.Sin(rotationAngle) * xTemp + Math.Cos(rotationAngle) * Y;
    }

    /// <summary>
    /// Rotates this Vector2 around an origin
    /// </summary>
    /// <param name="radians">Angle in radian</param>
    /// <param name="origin">The origin</param>
    public void RotateAround(double radians, Vector2 origin)
    {
        //https://academo.org/demos/rotation-about-point/
        double x = this.X; //remember initial x coordinate
        this.X = Math.Cos(radians) * (x - origin.X) -
                 Math.Sin(radians) * (this.Y - origin.Y) + origin.X;
        this.Y = Math.Sin(radians) * (x - origin.X) +
                 Math.Cos(radians) * (this.Y - origin.Y) + origin.Y;
    }

    /// <summary>
    /// Rotates a copy of this Vector2
    /// </summary>
    /// <param name="radians">Angle in radians</param>
    /// <param name="origin">The origin</param>
    /// <returns>Rotated copy of this Vector2</returns>
    public Vector2 RotatedAround(double radians, Vector2 origin)
    {
        // This follows the same formula as RotateAround but leaves this vector unchanged and
        // returns a new one.
        double x = X; //remember initial x coordinate
        double xNew = (Math.Cos(radians) * (x - origin.X)) -
                      (Math.Sin(radians) * (Y - origin.Y)) + origin.X;
        double yNew = (Math.Sin(radians) * (x - origin.X)) +
                      (Math.Cos(radians) * (Y - origin.Y)) + origin.Y;

        return new Vector2(xNew, yNew);
    }

    /// <summary>
    /// Rounds X and Y values, respectively
    /// </summary>
    /// <param name="d">Digits to round by</param>
    public void Round(int d)
    {
        // Math.Round defaults to banker's rounding (midpoints go to even), and d must be between 0
        // and 15 or it throws.
        X = Math.Round(X, d);
        Y = Math.Round(Y, d);
    }

    /// <summary>
    /// Normalizes the given Vector2
    /// </summary>
    /// <param name="d">Vector2 to normalize</param>
    /// <returns>Normalized copy of d</returns>
    public static Vector2 Normalized(Vector2 d)
    {
        double magnitude = d.Length();
        // A zero-length vector stays (0,0) here instead of becoming NaN from dividing by zero.
        // Callers cannot tell that result apart from a genuine zero input.
        double scale = magnitude == 0 ? 0 : 1 / magnitude;
        return new Vector2(d.X * scale, d.Y * scale);
    }

    /// <summary>
    /// Get the distance between two points
    /// </summary>
    /// <param name="a">First Vector2</param>
    /// <param name="b">Second Vector2</param>
    /// <returns>Distance between Vector2 a and Vector2 b</returns>
    public static double Distance(Vector2 a, Vector2 b)
    {
        Vector2 c = (b - a);
        return Math.Sqrt(c.X * c.X + c.Y * c.Y);
    }

    /// <summary>
    /// Linearly interpolate two points into one point
    /// </summary>
    /// <param name="a">First Vector2</param>
    /// <param name="b">Second Vector2</param>
    /// <param name="t">Interpolant</param>
    /// <returns>Interpolated Vector2</returns>
    public static Vector2 Lerp(Vector2 a, Vector2 b, double t)
    {
        // t is clamped to [0, 1], so no extrapolation happens. For example, t = 1.5 returns b and
        // t = -1 returns a.
        t = Math.Min(Math.Max(t, 0.0), 1.0); //Clamp the interpolant.
        // With a = (0,0), b = (10,4) and t = 0.25 the result is (2.5, 1).
        return a * (1.0 - t) + b * t;
    }

    /// <summary>
    /// Normalizes this Vector2
    /// </summary>
    public void Normalize()
    {
        double magnitude = this.Length();
        // As in Normalized, a zero-length vector is left at (0,0) rather than being divided by
        // zero.
        double scale = magnitude == 0 ? 0 : 1 / magnitude;
        this.X *= scale;
        this.Y *= scale;
    }

    /// <summary>
    /// Computes the sweep angle in radians of two points relative to a common origin and a handedness
    /// </summary>
    /// <param name="starting">Starting Point</param>
    /// <param name="center">Center Point</param>
    /// <param name="destination">Destination Point</param>
    /// <returns>Angle in radians between three points</returns>
    public static double AngleBetween(Vector2 starting, Vector2 center, Vector2 destination)
    {
        // The first vector runs from starting to center, not from center to starting, so it is the
        // incoming direction. For starting (0,0), center (1,0) and destination (1,1) the two
        // directions are (1,0) and (0,1), giving +π/2. A straight continuation gives 0.
        var centerToStart = Normalized(center - starting);
        var centerToEnd = Normalized(destination - center);

        // The dot product of two unit vectors is clamped to [-1, 1] before Acos, so rounding that
        // pushes it just past ±1 cannot yield NaN. If either vector has zero length, Normalized
        // returns (0,0), the dot is 0 and the angle comes out as π/2.
        var angle = Math.Acos(Math.Min(Math.Max(centerToStart.Dot(centerToEnd), -1), 1));
        var determinant = Vector2.Cross(centerToStart, centerToEnd);

        // The sign of the cross product gives the handedness: a counterclockwise turn is positive
        // and a clockwise turn is negative, so the result lies in [-π, π].
        return determinant < 0 ? -angle : angle;
    }

    /// <summary>
    /// Converts a string of two space-separated numbers into a point
    /// </summary>
    /// <param name="s">Text to parse</param>
    /// <returns>Parsed Vector2</returns>
    /// <exception cref="ArgumentException">Thrown when the text cannot be parsed</exception>
    public static Vector2 Parse(string s)
    {
        // Parse splits only at the first space, so "1 2" gives (1, 2) while "1,2" (the ToString
        // form) and text with no space always throw ArgumentException. A null string, extra spaces
        // or an unparsable number are caught by the empty catch and reported through the same
        // exception.
        int splitIndex = -1;
        //split by spaces
        try
        {
            splitIndex = s.IndexOf(' ');
            if (splitIndex != -1)
            {
                double x = double.Parse(s.Substring(0, splitIndex), CultureInfo.InvariantCulture);
                double y = double.Parse(s.Substring(splitIndex + 1, s.Length - splitIndex - 1), CultureInfo.InvariantCulture);
                return new Vector2(x, y);
            }
        }
        catch { }

        throw new ArgumentException("Cannot parse point: " + s);
    }
}
