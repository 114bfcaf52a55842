using System;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout keeps X, Y, Z in declaration order as three consecutive floats, so reordering
/// or adding fields changes the memory layout of this struct.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct Vector32
{
  public float X;
  public float Y;
  public float Z;

  /// <summary>
  /// Parse splits on each of these characters singly, so "1, 2, 3" yields empty entries that fail
  /// to parse.
  /// </summary>
  private static readonly char[] SplitChar = { ';', ',', ' ', '\n', '\r', '\t' };

  /// <summary>
  /// Index 0 maps to X, 1 to Y and 2 to Z; any other index throws on both get and set.
  /// </summary>
  public float this[int i]
  {
    get
    {
      switch (i)
      {
        case 0: return X;
        case 1: return Y;
        case 2: return Z;
        default: throw new ArgumentOutOfRangeException("i");
      }
    }
    set
    {
      switch (i)
      {
        case 0: X = value; break;
        case 1: Y = value; break;
        case 2: Z = value; break;
        default: throw new ArgumentOutOfRangeException("i");
      }
    }
  }

  public Vector32(float x, float y, float z)
  {
    X = x;
    Y = y;
    Z = z;
  }

  public Vector32(Float2 xy, float z)
  {
    X = xy.X;
    Y = xy.Y;
    Z = z;
  }

  // returns a zero vector
  public static Vector32 Zero() => new Vector32(0, 0, 0);


  /// <summary>
  /// The "," separator is one of Parse's split characters, so this text parses back as long as the
  /// culture's numbers contain none of those characters.
  /// </summary>
  public override string ToString() =>
    X.ToString(Culture.DecimalCulture) + "," + Y.ToString(Culture.DecimalCulture) + "," + Z.ToString(Culture.DecimalCulture);

  // outputs string representation with specified formatting for 3 values
  public string ToFormattedString(string formatString) =>
    X.ToString(formatString, Culture.DecimalCulture) + "," + Y.ToString(formatString, Culture.DecimalCulture) + "," + Z.ToString(formatString, Culture.DecimalCulture);

  public Point3D ToVector3d()
  {
    return new Point3D((double)X, (double)Y, (double)Z);
  }


  /// <summary>
  /// Each setter writes the Float2's X into the first named component and its Y into the second, so
  /// XZ sets Z from value.Y.
  /// </summary>
  [Ignore] public Float2 XY { get => new Float2(X, Y); set { X = value.X; Y = value.Y; } }
  [Ignore] public Float2 XZ { get => new Float2(X, Z); set { X = value.X; Z = value.Y; } }
  [Ignore] public Float2 YX { get => new Float2(Y, X); set { Y = value.X; X = value.Y; } }
  [Ignore] public Float2 YZ { get => new Float2(Y, Z); set { Y = value.X; Z = value.Y; } }
  [Ignore] public Float2 ZX { get => new Float2(Z, X); set { Z = value.X; X = value.Y; } }
  [Ignore] public Float2 ZY { get => new Float2(Z, Y); set { Z = value.X; Y = value.Y; } }

  /// <summary>
  /// Repeated-component swizzles have no setter because both halves would write the same field.
  /// </summary>
  [Ignore] public Float2 XX { get => new Float2(X, X); }
  [Ignore] public Float2 YY { get => new Float2(Y, Y); }
  [Ignore] public Float2 ZZ { get => new Float2(Z, Z); }

  [Ignore] public Vector32 XYZ { get => new Vector32(X, Y, Z);  }
  [Ignore] public Vector32 XZY { get => new Vector32(X, Z, Y);  }
  [Ignore] public Vector32 YXZ { get => new Vector32(Y, X, Z);  }
  [Ignore] public Vector32 YZX { get => new Vector32(Y, Z, X);  }
  [Ignore] public Vector32 ZXY { get => new Vector32(Z, X, Y);  }
  [Ignore] public Vector32 ZYX { get => new Vector32(Z, Y, X);  }

  [Ignore] public Vector32 XXY { get => new Vector32(X, X, Y);  }
  [Ignore] public Vector32 XYX { get => new Vector32(X, Y, X);  }
  [Ignore] public Vector32 YXX { get => new Vector32(Y, X, X);  }
  [Ignore] public Vector32 XXZ { get => new Vector32(X, X, Z);  }
  [Ignore] public Vector32 XZX { get => new Vector32(X, Z, X);  }
  [Ignore] public Vector32 ZXX { get => new Vector32(Z, X, X);  }
  [Ignore] public Vector32 YYX { get => new Vector32(Y, Y, X);  }
  [Ignore] public Vector32 YXY { get => new Vector32(Y, X, Y);  }
  [Ignore] public Vector32 XYY { get => new Vector32(X, Y, Y);  }
  [Ignore] public Vector32 YYZ { get => new Vector32(Y, Y, Z);  }
  [Ignore] public Vector32 YZY { get => new Vector32(Y, Z, Y);  }
  [Ignore] public Vector32 ZYY { get => new Vector32(Z, Y, Y);  }
  [Ignore] public Vector32 ZZX { get => new Vector32(Z, Z, X);  }
  [Ignore] public Vector32 ZXZ { get => new Vector32(Z, X, Z);  }
  [Ignore] public Vector32 XZZ { get => new Vector32(X, Z, Z);  }
  [Ignore] public Vector32 ZZY { get => new Vector32(Z, Z, Y);  }
  [Ignore] public Vector32 ZYZ { get => new Vector32(Z, Y, Z);  }
  [Ignore] public Vector32 YZZ { get => new Vector32(Y, Z, Z);  }

  // vector operations
  public static Vector32 operator +(Vector32 v1, Vector32 v2) => new Vector32(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
  public static Vector32 operator -(Vector32 v1, Vector32 v2) => new Vector32(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
  public static Vector32 operator -(Vector32 v1) => new Vector32(-v1.X, -v1.Y, -v1.Z);
  /// <summary>
  /// The scalar is added to every component, so (1,2,3) + 1 gives (2,3,4).
  /// </summary>
  public static Vector32 operator +(Vector32 v1, float f) => new Vector32(v1.X + f, v1.Y + f, v1.Z + f);
  public static Vector32 operator -(Vector32 v1, float f) => new Vector32(v1.X - f, v1.Y - f, v1.Z - f);
  public static Vector32 operator *(Vector32 v1, float f) => new Vector32(v1.X * f, v1.Y * f, v1.Z * f);
  public static Vector32 operator *(float f, Vector32 v1) => new Vector32(v1.X * f, v1.Y * f, v1.Z * f);

  /// <summary>
  /// Comparison is exact per component, so a vector holding NaN is never equal to itself.
  /// </summary>
  public static bool operator ==(Vector32 v1, Vector32 v2) => v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z;
  public static bool operator !=(Vector32 v1, Vector32 v2) => v1.X != v2.X || v1.Y != v2.Y || v1.Z != v2.Z;

  public override bool Equals(object obj) => obj is Vector32 && this == (Vector32)obj;
  public override int GetHashCode() => HashCalculator2.ComputeHash(new int[] { X.GetHashCode(), Y.GetHashCode(), Z.GetHashCode() });

  /// <summary>
  /// returns the squared length of the vector: X * X + Y * Y + Z * Z
  /// </summary>
  public float LengthSquared()
  {
    return X * X + Y * Y + Z * Z;
  }

  /// <summary>
  /// returns the length of the vector
  /// </summary>
  /// <returns></returns>
  public float Length()
  {
    // The sum is computed in float before the square root, and the result is narrowed back to
    // float.
    return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
  }

  /// <summary>
  /// returns the squared distance between this vector and other vector
  /// </summary>
  /// <param name="other"></param>
  /// <returns></returns>
  public float DistanceSquared(Vector32 other)
  {
    return (other - this).LengthSquared();

  }

  /// <summary>
  /// returns the distance between this vector and other vector
  /// </summary>
  /// <param name="other"></param>
  /// <returns></returns>
  public float Distance(Vector32 other)
  {
    return (other - this).Length();
  }

  /// <summary>
  /// returns dot product of this vector and other
  /// </summary>
  /// <param name="other"></param>
  /// <returns></returns>
  public float Dot(Vector32 other)
  {
    return X * other.X + Y * other.Y + Z * other.Z;
  }

  /// <summary>
  /// returns dot product of two vectors
  /// </summary>
  /// <param name="this"></param>
  /// <param name="other"></param>
  /// <returns></returns>
  public static float Dot(Vector32 @this, Vector32 other)
  {
    return @this.Dot(other);
  }

  /// <summary>
  /// scales vector on length one in the same direction
  /// </summary>
  /// <returns></returns>
  public static Vector32 Normalized(Vector32 @this)
  {
    float magnitude = @this.Length();
    // A zero-length vector uses a factor of 0 instead of dividing by zero, so the result stays
    // (0,0,0).
    float inverseMagnitude = (magnitude == 0.0f ? 0.0f : 1.0f / magnitude);
    return new Vector32(@this.X * inverseMagnitude, @this.Y * inverseMagnitude, @this.Z * inverseMagnitude);
  }

  /// <summary>
  /// scales vector on length one in the same direction
  /// </summary>
  /// <returns></returns>
  public Vector32 Normalize()
  {
    // This instance is scaled in place and a copy of the result is returned; a zero vector stays
    // zero.
    float magnitude = Length();
    float inverseMagnitude = (magnitude == 0.0f ? 0.0f : 1.0f / magnitude);
    X *= inverseMagnitude;
    Y *= inverseMagnitude;
    Z *= inverseMagnitude;
    return this;
  }

  /// <summary>
  /// performs linear interpolation between itself and another vector
  /// </summary>
  /// <param name="this"></param>
  /// <param name="other"></param>
  /// <param name="mul"></param>
  /// <returns></returns>
  public static Vector32 Lerp(Vector32 @this, Vector32 other, float mul)
  {
    // The factor is not clamped: 0 gives @this, 1 gives other, and values outside [0,1]
    // extrapolate. For (0,0,0) and (10,0,0) with 0.25, the result is (2.5,0,0).
    return @this * (1.0f - mul) + other * mul;
  }

  /// <summary>
  /// This function return cross product of 2 vectors
  /// </summary>
  public static Vector32 Cross(Vector32 a, Vector32 b)
  {
    // Right-handed result: (1,0,0) x (0,1,0) gives (0,0,1); swapping a and b negates it.
    return new Vector32(-a.Z * b.Y + a.Y * b.Z, a.Z * b.X - a.X * b.Z, -a.Y * b.X + a.X * b.Y);
  }

  /// <summary>
  /// Cross() using parameters for out
  /// </summary>
  /// <param name="a"></param>
  /// <param name="b"></param>
  /// <param name="outObj"></param>
  public static void CrossInto(Vector32 a, Vector32 b, ref Vector32 outObj)
  {
    // a and b are copies, so outObj may be the same variable as either input without corrupting
    // the later components.
    outObj.X = -a.Z * b.Y + a.Y * b.Z;
    outObj.Y = a.Z * b.X - a.X * b.Z;
    outObj.Z = -a.Y * b.X + a.X * b.Y;

  }

  /// <summary>
  /// component-wise minimum of two vectors
  /// </summary>
  public static Vector32 Min(Vector32 v1, Vector32 v2)
  {
    return new Vector32(Math.Min(v1.X, v2.X), Math.Min(v1.Y, v2.Y), Math.Min(v1.Z, v2.Z));
  }

  public static Vector32 Max(Vector32 v1, Vector32 v2)
  {
    return new Vector32(Math.Max(v1.X, v2.X), Math.Max(v1.Y, v2.Y), Math.Max(v1.Z, v2.Z));
  }

  /// <summary>
  /// return true for valid Vector and false in case of error (i.e NaN or Infinity)
  /// </summary>
  public bool IsNaNOrInfinite()
  {
    // A component counts as an error when it is NaN or positive or negative infinity.
    bool isErrorX = Single.IsNaN(X) || Single.IsInfinity(X);
    bool isErrorY = Single.IsNaN(Y) || Single.IsInfinity(Y);
    bool isErrorZ = Single.IsNaN(Z) || Single.IsInfinity(Z);

    return !(isErrorX || isErrorY || isErrorZ);
  }

  public static Vector32 Parse(string str)
  {
    try
    {
      var vec = new Vector32();

      // Only the first three entries are read, and any further text after them is ignored.
      var coord = str.Split(SplitChar);
      vec.X = float.Parse(coord[0], Culture.DecimalCulture);
      vec.Y = float.Parse(coord[1], Culture.DecimalCulture);
      vec.Z = float.Parse(coord[2], Culture.DecimalCulture);
      return vec;
    }
    catch { }
    throw new ArgumentException("cannot convert " + str + " to Vec3");
  }
}
