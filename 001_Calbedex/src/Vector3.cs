/*
 * Stores a point or direction as three double components and provides the arithmetic around it:
 * component-wise operators, dot and cross products, lengths, distances, normalization, blending
 * and per-axis min and max. The swizzle properties read two or three components in any order as a
 * new Point2D or Vector3, and the two-component ones with distinct axes can also write back.
 * ToString and Parse turn the value into text and back with the invariant culture, so the decimal
 * format does not depend on the machine's locale. Being a struct, every value is copied on
 * assignment, and only the instance Normalize changes the value it is called on.
 */
using System;
using System.Runtime.Serialization;

/// <summary>
/// Double precision three-dimensional vector.
/// </summary>
public struct Vector3
{
    /// <summary>Gets or sets the X coordinate.</summary>
    public double X;

    /// <summary>Gets or sets the Y coordinate.</summary>
    public double Y;

    /// <summary>Gets or sets the Z coordinate.</summary>
    public double Z;
    /// <summary>
    /// Parse splits on this single character, so its shape is the one shared delimiter from
    /// Delimiters.
    /// </summary>
    private static char[] SplitChars = new char[1]
    {
        Delimiters.ComponentSeparator
    };

    /// <summary>
    /// Initializes a new vector with three-dimensional double-precision coordinates.
    /// </summary>
    /// <param name="x">The x-coordinate.</param>
    /// <param name="y">The y-coordinate.</param>
    /// <param name="z">The z-coordinate.</param>
    public Vector3(double x, double y, double z)
    {

        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>
    /// Copies each field; since Vector3 is a struct, plain assignment would give the same copy.
    /// </summary>
    public Vector3(Vector3 other)
    {
        X = other.X;
        Y = other.Y;
        Z = other.Z;
    }

    /// <summary>
    /// Takes the X, Y and Z members of the Duration one for one, with no scaling or conversion.
    /// </summary>
    public Vector3(Duration source)
    {

        X = source.X;
        Y = source.Y;
        Z = source.Z;
    }

    /// <summary>
    /// Returns the zero vector (0.0, 0.0, 0.0).
    /// </summary>
    public static Vector3 Zero()
    {

        return new Vector3(0.0, 0.0, 0.0);
    }

    /// <summary>
    /// Returns the unset vector (double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity).
    ///  </summary>
    public static Vector3 NegativeInfinity()
    {

        // The doc comment calls this the unset value; because each component is negative infinity,
        // IsFinite returns false for it.
        return new Vector3(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
    }

    public static Vector3 PositiveInfinity()
    {

        return new Vector3(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
    }

    public override string ToString()
    {

        // Each component uses the default double format with the invariant culture, and the same
        // resolved string sits between the three parts.
        return X.ToString((IFormatProvider)Culture.InvariantCulture2) + StringResolver.Resolve(539593378) + Y.ToString((IFormatProvider)Culture.InvariantCulture2) + StringResolver.Resolve(539593378) + Z.ToString((IFormatProvider)Culture.InvariantCulture2);
    }

    public string ToString2(string format)
    {

        // Same layout as ToString, but every component gets the caller's numeric format string,
        // for example "F2".
        return X.ToString(format, (IFormatProvider)Culture.InvariantCulture2) + StringResolver.Resolve(539593378) + Y.ToString(format, (IFormatProvider)Culture.InvariantCulture2) + StringResolver.Resolve(539593378) + Z.ToString(format, (IFormatProvider)Culture.InvariantCulture2);
    }

    public Vec3 ToSingleVector()
    {

        // Narrowing to float drops precision, and components beyond float range become infinity.
        return new Vec3((float)X, (float)Y, (float)Z);
    }

    /// <summary>
    /// The swizzle properties are computed views over the fields. IgnoreDataMember keeps them out
    /// of data-contract serialization, so only X, Y and Z are written.
    /// </summary>
    [IgnoreDataMember]
    [NoSerialize]

    public Point2D XY
    {
        get
        {

            return new Point2D(X, Y);
        }

        set
        {

            X = value.X;
            Y = value.Y;
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Point2D XZ
    {
        get
        {

            return new Point2D(X, Z);
        }

        set
        {

            // The setter reverses the getter: the Point2D's X goes to this X and its Y goes to
            // this Z, while this Y is left alone.
            X = value.X;
            Z = value.Y;
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Point2D YX
    {
        get
        {

            return new Point2D(Y, X);
        }

        set
        {

            // The components are swapped, so assigning (1, 2) to YX sets Y = 1 and X = 2.
            Y = value.X;
            X = value.Y;
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Point2D YZ
    {
        get
        {

            return new Point2D(Y, Z);
        }

        set
        {

            Y = value.X;
            Z = value.Y;
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Point2D ZX
    {
        get
        {

            return new Point2D(Z, X);
        }

        set
        {

            Z = value.X;
            X = value.Y;
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Point2D ZY
    {
        get
        {

            return new Point2D(Z, Y);
        }

        set
        {

            Z = value.X;
            Y = value.Y;
        }
    }

    /// <summary>
    /// A property that repeats an axis has no setter, because both of its slots map to the same
    /// field.
    /// </summary>
    [IgnoreDataMember]
    [NoSerialize]

    public Point2D XX
    {
        get
        {

            return new Point2D(X, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Point2D YY
    {
        get
        {

            return new Point2D(Y, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Point2D ZZ
    {
        get
        {

            return new Point2D(Z, Z);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 XYZ
    {
        get
        {

            // This returns a copy of the whole vector in its own order, and the swizzles below
            // only reorder or repeat components.
            return new Vector3(X, Y, Z);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 XZY
    {
        get
        {

            return new Vector3(X, Z, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 YZX
    {
        get
        {

            return new Vector3(Y, Z, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 YXZ
    {
        get
        {

            return new Vector3(Y, X, Z);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 ZXY
    {
        get
        {

            return new Vector3(Z, X, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 ZYX
    {
        get
        {

            return new Vector3(Z, Y, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 XXY
    {
        get
        {

            return new Vector3(X, X, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 XYX
    {
        get
        {

            return new Vector3(X, Y, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 YXX
    {
        get
        {

            return new Vector3(Y, X, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 XXZ
    {
        get
        {

            return new Vector3(X, X, Z);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 XZX
    {
        get
        {

            return new Vector3(X, Z, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 ZXX
    {
        get
        {

            return new Vector3(Z, X, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 YYX
    {
        get
        {

            return new Vector3(Y, Y, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 YXY
    {
        get
        {

            return new Vector3(Y, X, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 XYY
    {
        get
        {

            return new Vector3(X, Y, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 YYZ
    {
        get
        {

            return new Vector3(Y, Y, Z);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 YZY
    {
        get
        {

            return new Vector3(Y, Z, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 ZYY
    {
        get
        {

            return new Vector3(Z, Y, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 ZZX
    {
        get
        {

            return new Vector3(Z, Z, X);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 ZXZ
    {
        get
        {

            return new Vector3(Z, X, Z);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 XZZ
    {
        get
        {

            return new Vector3(X, Z, Z);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 ZZY
    {
        get
        {

            return new Vector3(Z, Z, Y);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 ZYZ
    {
        get
        {

            return new Vector3(Z, Y, Z);
        }
    }

    [IgnoreDataMember]
    [NoSerialize]

    public Vector3 YZZ
    {
        get
        {

            return new Vector3(Y, Z, Z);
        }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {

        return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {

        return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    public static Vector3 operator -(Vector3 a)
    {

        return new Vector3(-a.X, -a.Y, -a.Z);
    }

    public static Vector3 operator +(Vector3 a, double b)
    {

        // Adds the scalar to each component, so (1, 2, 3) + 1 gives (2, 3, 4).
        return new Vector3(a.X + b, a.Y + b, a.Z + b);
    }

    public static Vector3 operator -(Vector3 a, double b)
    {

        return new Vector3(a.X - b, a.Y - b, a.Z - b);
    }

    public static Vector3 operator *(Vector3 a, double b)
    {

        return new Vector3(a.X * b, a.Y * b, a.Z * b);
    }

    public static Vector3 operator *(double a, Vector3 b)
    {

        // Scales the components just as the vector-by-scalar form does, so the factor can be
        // written on either side.
        return new Vector3(b.X * a, b.Y * a, b.Z * a);
    }

    public override bool Equals(object obj)
    {

        if (!(obj is Vector3))
        {
            return false;
        }

        // Equality is exact and component by component, with no tolerance. A NaN component makes
        // this false even when an instance is compared with itself.
        return this == (Vector3)obj;
    }

    public static bool operator ==(Vector3 a, Vector3 b)
    {

        // The checks return on the first mismatch, in the order X, Y, Z.
        if (a.X != b.X)
        {
            return false;
        }

        if (a.Y != b.Y)
        {
            return false;
        }

        return a.Z == b.Z;
    }

    public static bool operator !=(Vector3 a, Vector3 b)
    {

        // This mirrors == branch for branch, so for any pair exactly one of the two operators is
        // true.
        if (a.X != b.X)
        {
            return true;
        }

        if (a.Y != b.Y)
        {
            return true;
        }

        return !(a.Z == b.Z);
    }

    public override int GetHashCode()
    {

        // The hash mixes all three component hashes, so vectors equal under == also hash alike.
        return HashCombiner.Combine(new int[3]
        {
                X.GetHashCode(),
                Y.GetHashCode(),
                Z.GetHashCode()
        });
    }

    public double LengthSquared()
    {

        return X * X + Y * Y + Z * Z;
    }

    public double Length()
    {

        return Math.Sqrt(X * X + Y * Y + Z * Z);
    }

    public double DistanceSquared(Vector3 other)
    {

        // This avoids the square root, which is enough when distances are only compared; (0,0,0)
        // to (1,2,2) gives 9.
        return (other - this).LengthSquared();
    }

    public double Distance(Vector3 other)
    {

        return (other - this).Length();
    }

    public double Dot(Vector3 other)
    {

        return X * other.X + Y * other.Y + Z * other.Z;
    }

    public static Vector3 Cross(Vector3 a, Vector3 b)
    {

        // These are the standard cross-product components, a.Y*b.Z - a.Z*b.Y and so on, written
        // with the terms reordered. For example, X × Y = (1,0,0) × (0,1,0) gives (0,0,1).
        return new Vector3(-a.Z * b.Y + a.Y * b.Z, a.Z * b.X - a.X * b.Z, -a.Y * b.X + a.X * b.Y);
    }

    /// <summary>
    /// This writes the result into c and creates no new value. Passing one of the inputs as c still
    /// works, because a and b are copies taken by value.
    /// </summary>
    public static void Cross(Vector3 a, Vector3 b, ref Vector3 c)
    {

        c.X = -a.Z * b.Y + a.Y * b.Z;
        c.Y = a.Z * b.X - a.X * b.Z;
        c.Z = -a.Y * b.X + a.X * b.Y;
    }

    public static double Dot(Vector3 a, Vector3 b)
    {

        return a.Dot(b);
    }
    /// <summary>
    /// Normalize a copy of a vector.
    /// </summary>
    /// <returns>A copy of a normalized vector.</returns>
    public static Vector3 Normalize(Vector3 a)
    {

        // A zero length gives a factor of 0 instead of a division by zero, so the zero vector
        // normalizes to itself. For example, (3,0,4) has length 5 and factor 0.2, which gives
        // (0.6,0,0.8).
        double num = a.Length();
        double num2 = num != 0.0 ? 1.0 / num : 0.0;
        return new Vector3(a.X * num2, a.Y * num2, a.Z * num2);
    }
    /// <summary>
    /// Normalize the vector.
    /// </summary>
    /// <returns>A copy of the normalized vector.</returns>
    public Vector3 Normalize()
    {

        double num = Length();
        double num2 = num != 0.0 ? 1.0 / num : 0.0;
        // Unlike the static overload, this scales the instance it is called on, and then returns a
        // copy of the new value.
        X *= num2;
        Y *= num2;
        Z *= num2;
        return this;
    }

    public bool Any(Func<double, bool> predicate)
    {

        // The predicate is tried on X, then Y, then Z, and stops at the first true, so later
        // components may never be tested.
        if (predicate(X))
        {
            return true;
        }

        if (predicate(Y))
        {
            return true;
        }

        return predicate(Z);
    }

    public bool All(Func<double, bool> predicate)
    {

        // This stops at the first component that fails, in the order X, Y, Z.
        if (!predicate(X))
        {
            return false;
        }

        if (!predicate(Y))
        {
            return false;
        }

        return predicate(Z);
    }

    /// <summary>
    /// Return a new vector elementwise computed as the linear blend of a and b.
    /// </summary>
    /// <param name="a">First vector value.</param>
    /// <param name="b">Second vector value.</param>
    /// <param name="t">Blending parameter. If t=0, then a is returned; if t=1, then b is returned; if t=0.5, then the mid-point between a and b is returned. t can be a value outside the [0,1] range.</param>
    /// <returns>The blended vector value.</returns>
    public static Vector3 Lerp(Vector3 a, Vector3 b, double t)
    {

        // Each component is blended as a*(1-t) + b*t. For example, a=(0,0,0), b=(10,20,30) and
        // t=0.25 give (2.5,5,7.5), and t=2 extrapolates to (20,40,60).
        return a * (1.0 - t) + b * t;
    }

    public static Vector3 Min(Vector3 a, Vector3 b)
    {

        // Each axis is compared on its own, so the result can mix components from both inputs:
        // (1,5,3) and (4,2,6) give (1,2,3).
        return new Vector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
    }

    public static Vector3 Max(Vector3 a, Vector3 b)
    {

        return new Vector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
    }

    /// <summary>
    /// Validate if the number is valid. NaN is not considered as valid.
    /// </summary>
    /// <returns>
    /// False if the value is NaN, positive infinity or negative infinity.
    /// True otherwise
    /// </returns>
    public bool IsFinite()
    {

        // All three flags are computed before any is tested. The vector counts as finite only if
        // no component is NaN or either infinity.
        bool flag = double.IsNaN(X) || double.IsInfinity(X);
        bool flag2 = double.IsNaN(Y) || double.IsInfinity(Y);
        bool flag3 = double.IsNaN(Z) || double.IsInfinity(Z);
        if (flag)
        {

            return false;
        }

        if (flag2)
        {

            return false;
        }

        return !flag3;
    }

    public static Vector3 Parse(string text)
    {

        try
        {

            Vector3 result = default(Vector3);
            // Split keeps every part, so the first three are parsed and any extra parts are
            // ignored.
            string[] array = text.Split(SplitChars);
            // Each part must be a number in invariant-culture format. A bad number, fewer than
            // three parts, or null text makes the code in the try throw.
            result.X = double.Parse(array[0], (IFormatProvider)Culture.InvariantCulture2);
            result.Y = double.Parse(array[1], (IFormatProvider)Culture.InvariantCulture2);
            result.Z = double.Parse(array[2], (IFormatProvider)Culture.InvariantCulture2);
            return result;
        }
        catch
        {
        }

        // Any failure inside the try lands here and is reported as an ArgumentException whose
        // message includes the input text, so callers see one exception type for every bad input.
        throw new ArgumentException(StringResolver.Resolve(539551203) + text + StringResolver.Resolve(539550857));
    }
}
