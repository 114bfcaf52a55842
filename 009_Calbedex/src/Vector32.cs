using System;
using System.Runtime.Serialization;

/// <summary>
/// Value-type 3D vector of doubles. Copies are independent, so a vector returned from a property or
/// method can be changed without affecting its source.
/// </summary>
public struct Vector32
{
	/// <summary>
	/// Characters Parse splits its input on. Parse reads the first three pieces as X, Y and Z.
	/// </summary>
	private static char[] separators;

	public double X;

	public double Y;

	public double Z;

	public Vector32(double x, double y, double z)
	{
		X = x;
		Y = y;
		Z = z;
	}

	public Vector32(Vector32 src)
	{
		X = src.X;
		Y = src.Y;
		Z = src.Z;
	}

	/// <summary>
	/// Copies only the X, Y and Z members of the source.
	/// </summary>
	public Vector32(Vector42 src)
	{
		X = src.X;
		Y = src.Y;
		Z = src.Z;
	}

	public static Vector32 Zero()
	{
		return new Vector32(0.0, 0.0, 0.0);
	}

	public static Vector32 NegativeInfinity()
	{
		return new Vector32(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
	}

	public static Vector32 PositiveInfinity()
	{
		return new Vector32(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
	}

	public static Vector32 NaN()
	{
		return new Vector32(double.NaN, double.NaN, double.NaN);
	}

	/// <summary>
	/// Each component is formatted with Cultures.Numbers, and the same separator string goes
	/// between each pair of components.
	/// </summary>
	public override string ToString()
	{
		return X.ToString(Cultures.Numbers) + StringTable.kjf(1874120500) + Y.ToString(Cultures.Numbers) + StringTable.kjf(1874120500) + Z.ToString(Cultures.Numbers);
	}

	/// <summary>
	/// The argument is a numeric format string applied to each component. For example, "F2" gives
	/// two decimals per component.
	/// </summary>
	public string Format(string x)
	{
		return X.ToString(x, Cultures.Numbers) + StringTable.kjf(1874120500) + Y.ToString(x, Cultures.Numbers) + StringTable.kjf(1874120500) + Z.ToString(x, Cultures.Numbers);
	}

	/// <summary>
	/// Narrows each component to float, which loses precision. A magnitude beyond float range
	/// becomes infinity.
	/// </summary>
	public Vector3 ToFloatVector()
	{
		return new Vector3((float)X, (float)Y, (float)Z);
	}

	/// <summary>
	/// The two-component swizzles return new Vector2 copies. To change this vector, assign through
	/// a setter; changing the returned copy has no effect.
	/// </summary>
	[Swizzle]
	[IgnoreDataMember]
	public Vector2 XY
	{
		get
		{
			return new Vector2(X, Y);
		}
		set
		{
			X = value.X;
			Y = value.Y;
		}
	}

	[IgnoreDataMember]
	[Swizzle]
	public Vector2 XZ
	{
		get
		{
			return new Vector2(X, Z);
		}
		// The Vector2's X goes into this X and its Y goes into Z. For example, setting (5, 6) on
		// (1, 2, 3) gives (5, 2, 6).
		set
		{
			X = value.X;
			Z = value.Y;
		}
	}

	[Swizzle]
	[IgnoreDataMember]
	public Vector2 YX
	{
		get
		{
			return new Vector2(Y, X);
		}
		// Order is swapped: value.X is written to Y and value.Y to X.
		set
		{
			Y = value.X;
			X = value.Y;
		}
	}

	[IgnoreDataMember]
	[Swizzle]
	public Vector2 YZ
	{
		get
		{
			return new Vector2(Y, Z);
		}
		set
		{
			Y = value.X;
			Z = value.Y;
		}
	}

	[Swizzle]
	[IgnoreDataMember]
	public Vector2 ZX
	{
		get
		{
			return new Vector2(Z, X);
		}
		set
		{
			Z = value.X;
			X = value.Y;
		}
	}

	[Swizzle]
	[IgnoreDataMember]
	public Vector2 ZY
	{
		get
		{
			return new Vector2(Z, Y);
		}
		set
		{
			Z = value.X;
			Y = value.Y;
		}
	}

	/// <summary>
	/// Repeated-component swizzles are read-only, since one component cannot take two values.
	/// </summary>
	[Swizzle]
	[IgnoreDataMember]
	public Vector2 XX => new Vector2(X, X);

	[Swizzle]
	[IgnoreDataMember]
	public Vector2 YY => new Vector2(Y, Y);

	[IgnoreDataMember]
	[Swizzle]
	public Vector2 ZZ => new Vector2(Z, Z);

	/// <summary>
	/// Three-component swizzles build new vectors and never modify this one.
	/// </summary>
	[IgnoreDataMember]
	[Swizzle]
	public Vector32 XYZ => new Vector32(X, Y, Z);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 XZY => new Vector32(X, Z, Y);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 YZX => new Vector32(Y, Z, X);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 YXZ => new Vector32(Y, X, Z);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 ZXY => new Vector32(Z, X, Y);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 ZYX => new Vector32(Z, Y, X);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 XXY => new Vector32(X, X, Y);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 XYX => new Vector32(X, Y, X);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 YXX => new Vector32(Y, X, X);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 XXZ => new Vector32(X, X, Z);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 XZX => new Vector32(X, Z, X);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 ZXX => new Vector32(Z, X, X);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 YYX => new Vector32(Y, Y, X);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 YXY => new Vector32(Y, X, Y);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 XYY => new Vector32(X, Y, Y);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 YYZ => new Vector32(Y, Y, Z);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 YZY => new Vector32(Y, Z, Y);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 ZYY => new Vector32(Z, Y, Y);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 ZZX => new Vector32(Z, Z, X);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 ZXZ => new Vector32(Z, X, Z);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 XZZ => new Vector32(X, Z, Z);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 ZZY => new Vector32(Z, Z, Y);

	[IgnoreDataMember]
	[Swizzle]
	public Vector32 ZYZ => new Vector32(Z, Y, Z);

	[Swizzle]
	[IgnoreDataMember]
	public Vector32 YZZ => new Vector32(Y, Z, Z);

	public static Vector32 operator +(Vector32 s1, Vector32 s2)
	{
		return new Vector32(s1.X + s2.X, s1.Y + s2.Y, s1.Z + s2.Z);
	}

	public static Vector32 operator -(Vector32 s1, Vector32 s2)
	{
		return new Vector32(s1.X - s2.X, s1.Y - s2.Y, s1.Z - s2.Z);
	}

	public static Vector32 operator -(Vector32 s1)
	{
		return new Vector32(-s1.X, -s1.Y, -s1.Z);
	}

	/// <summary>
	/// Scalar addition and subtraction apply the same amount to every component. For example, (1,
	/// 2, 3) + 1 gives (2, 3, 4).
	/// </summary>
	public static Vector32 operator +(Vector32 s1, double val)
	{
		return new Vector32(s1.X + val, s1.Y + val, s1.Z + val);
	}

	public static Vector32 operator -(Vector32 s1, double val)
	{
		return new Vector32(s1.X - val, s1.Y - val, s1.Z - val);
	}

	public static Vector32 operator *(Vector32 s1, double val)
	{
		return new Vector32(s1.X * val, s1.Y * val, s1.Z * val);
	}

	public static Vector32 operator *(double val, Vector32 s1)
	{
		return new Vector32(s1.X * val, s1.Y * val, s1.Z * val);
	}

	/// <summary>
	/// Delegates to ==, so a vector with a NaN component never equals itself.
	/// </summary>
	public override bool Equals(object o)
	{
		if (o is not Vector32)
		{
			return false;
		}
		return this == (Vector32)o;
	}

	/// <summary>
	/// Compares components exactly with double equality, with no tolerance.
	/// </summary>
	public static bool operator ==(Vector32 v1, Vector32 v2)
	{
		if (v1.X == v2.X && v1.Y == v2.Y)
		{
			return v1.Z == v2.Z;
		}
		return false;
	}

	/// <summary>
	/// Returns the exact negation of ==: true as soon as X or Y differs, otherwise Z decides.
	/// </summary>
	public static bool operator !=(Vector32 v1, Vector32 v2)
	{
		if (v1.X == v2.X && v1.Y == v2.Y)
		{
			return v1.Z != v2.Z;
		}
		return true;
	}

	/// <summary>
	/// Combines the three component hashes, so equal vectors hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCombiner.ComputeHash(new int[3]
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

	/// <summary>
	/// Avoids the square root of Distance, which suits comparisons.
	/// </summary>
	public double DistanceSquared(Vector32 v2)
	{
		return (v2 - this).LengthSquared();
	}

	/// <summary>
	/// Length of the difference vector. For example, from (0, 0, 0) to (1, 2, 2): sqrt(1 + 4 + 4) =
	/// 3.
	/// </summary>
	public double Distance(Vector32 v2)
	{
		return (v2 - this).Length();
	}

	public double Dot(Vector32 v2)
	{
		return X * v2.X + Y * v2.Y + Z * v2.Z;
	}

	/// <summary>
	/// Standard right-handed cross product. For example, X axis × Y axis = (0, 0, 1).
	/// </summary>
	public static Vector32 Cross(Vector32 v1, Vector32 v2)
	{
		return new Vector32(-v1.Z * v2.Y + v1.Y * v2.Z, v1.Z * v2.X - v1.X * v2.Z, -v1.Y * v2.X + v1.X * v2.Y);
	}

	/// <summary>
	/// Writes into an existing vector instead of returning one. The arguments are passed by value,
	/// so res may be the same variable as v1 or v2.
	/// </summary>
	public static void Cross(Vector32 v1, Vector32 v2, ref Vector32 res)
	{
		res.X = -v1.Z * v2.Y + v1.Y * v2.Z;
		res.Y = v1.Z * v2.X - v1.X * v2.Z;
		res.Z = -v1.Y * v2.X + v1.X * v2.Y;
	}

	public static double Dot(Vector32 v1, Vector32 v2)
	{
		return v1.Dot(v2);
	}

	/// <summary>
	/// A zero-length vector is scaled by 0 and stays zero instead of becoming NaN. For example, (3,
	/// 4, 0) has length 5 and becomes (0.6, 0.8, 0).
	/// </summary>
	public static Vector32 Normalize(Vector32 v)
	{
		double num = v.Length();
		double num3;
		if (num != 0.0)
		{
			num3 = 1.0 / num;
		}
		else
		{
			num3 = 0.0;
		}
		double val = num3;
		return new Vector32(v.X * val, v.Y * val, v.Z * val);
	}

	/// <summary>
	/// Normalizes this vector in place and also returns the updated copy.
	/// </summary>
	public Vector32 Normalize()
	{
		double num = Length();
		double num2;
		if (num != 0.0)
		{
			num2 = 1.0 / num;
		}
		else
		{
			num2 = 0.0;
		}
		double num4 = num2;
		X *= num4;
		Y *= num4;
		Z *= num4;
		return this;
	}

	/// <summary>
	/// Short-circuits: the predicate is not called for later components once the result is known.
	/// </summary>
	public bool Any(Func<double, bool> pred)
	{
		if (pred(X) || pred(Y))
		{
			return true;
		}
		return pred(Z);
	}

	public bool All(Func<double, bool> pred)
	{
		if (pred(X) && pred(Y))
		{
			return pred(Z);
		}
		return false;
	}

	/// <summary>
	/// With u = 0 the result is v1 and with u = 1 it is v2. u is not clamped, so values outside 0–1
	/// extrapolate. For example, u = 0.5 between (0, 0, 0) and (2, 4, 6) gives (1, 2, 3).
	/// </summary>
	public static Vector32 Lerp(Vector32 v1, Vector32 v2, double u)
	{
		return v1 * (1.0 - u) + v2 * u;
	}

	/// <summary>
	/// Componentwise, so the result can mix components from both inputs.
	/// </summary>
	public static Vector32 Min(Vector32 v1, Vector32 v2)
	{
		return new Vector32(Math.Min(v1.X, v2.X), Math.Min(v1.Y, v2.Y), Math.Min(v1.Z, v2.Z));
	}

	public static Vector32 Max(Vector32 v1, Vector32 v2)
	{
		return new Vector32(Math.Max(v1.X, v2.X), Math.Max(v1.Y, v2.Y), Math.Max(v1.Z, v2.Z));
	}

	public bool IsNonFinite()
	{
		if (!(double.IsNaN(X) || double.IsInfinity(X)) && !(double.IsNaN(Y) || double.IsInfinity(Y)) && !double.IsNaN(Z))
		{
			return !double.IsInfinity(Z);
		}
		return false;
	}

	/// <summary>
	/// Pieces beyond the third are ignored. Any failure is caught and rethrown as ArgumentException
	/// with the input in the message. This includes null input, fewer than three pieces and a
	/// non-numeric piece.
	/// </summary>
	public static Vector32 Parse(string s)
	{
		try
		{
			Vector32 result = default(Vector32);
			string[] array = s.Split(separators);
			result.X = double.Parse(array[0], Cultures.Numbers);
			result.Y = double.Parse(array[1], Cultures.Numbers);
			result.Z = double.Parse(array[2], Cultures.Numbers);
			return result;
		}
		catch
		{
		}
		throw new ArgumentException(StringTable.kjf(1874173996) + s + StringTable.kjf(1874181906));
	}
}
