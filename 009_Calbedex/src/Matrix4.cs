/*
 * Holds a 4x4 float matrix in sixteen row-major fields and provides the arithmetic for 3D
 * transforms: it builds scale, rotation, translation and quaternion matrices, multiplies them,
 * transforms points and directions, transposes, takes the determinant and inverts. A private
 * indexer maps positions 0 to 15 onto the fields row by row. Equality, array conversion,
 * transposition, the vector transforms and inversion all go through it, so that mapping is the one
 * layout everything shares. Vectors are treated as rows multiplied on the left, which is why
 * translation sits in the fourth row and why, in A * B, A's transform is applied first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

/// <summary>
/// 4x4 matrix structure for homogeneous coordinate operations in 3D graphics
/// Used for matrix calculations and coordinate transformations
/// </summary>
internal struct Matrix4
{
    /// <summary>
    /// Field MRC sits at row-major index (R-1)*4 + (C-1), so M11 is 0, M14 is 3, M21 is 4 and M44
    /// is 15. The indexer, ToArray, FromArray and TryInvert all depend on this order.
    /// </summary>
    public float M11, M12, M13, M14;        // Row 1
    public float M21, M22, M23, M24;        // Row 2
    public float M31, M32, M33, M34;        // Row 3
    public float M41, M42, M43, M44;        // Row 4

    #region Constructors

    /// <summary>
    /// Constructor from a Matrix4x4 4x4 matrix
    /// </summary>
    public Matrix4(Matrix4x4 matrix)
    {
        // Each ElementRC is cast to float and stored in the field with the same row and column, so
        // the layout is copied without transposing.
        M11 = (float)matrix.Element11; M12 = (float)matrix.Element12; M13 = (float)matrix.Element13; M14 = (float)matrix.Element14;
        M21 = (float)matrix.Element21; M22 = (float)matrix.Element22; M23 = (float)matrix.Element23; M24 = (float)matrix.Element24;
        M31 = (float)matrix.Element31; M32 = (float)matrix.Element32; M33 = (float)matrix.Element33; M34 = (float)matrix.Element34;
        M41 = (float)matrix.Element41; M42 = (float)matrix.Element42; M43 = (float)matrix.Element43; M44 = (float)matrix.Element44;
    }

    /// <summary>
    /// Constructor with component parameters for direct initialization
    /// </summary>
    public Matrix4(float m11, float m12, float m13, float m14,
              float m21, float m22, float m23, float m24,
              float m31, float m32, float m33, float m34,
              float m41, float m42, float m43, float m44)
    {
        this.M11 = m11; this.M12 = m12; this.M13 = m13; this.M14 = m14;
        this.M21 = m21; this.M22 = m22; this.M23 = m23; this.M24 = m24;
        this.M31 = m31; this.M32 = m32; this.M33 = m33; this.M34 = m34;
        this.M41 = m41; this.M42 = m42; this.M43 = m43; this.M44 = m44;
    }

    #endregion

    #region Static Factory Methods

    /// <summary>
    /// Creates zero matrix with all components set to 0
    /// </summary>
    public static Matrix4 Zero()
    {
        // Also the value of default(Matrix4) and of a failed Inverse, since a struct's fields
        // start at zero.
        return new Matrix4(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
    }

    /// <summary>
    /// Creates identity matrix
    /// </summary>
    public static Matrix4 Identity()
    {
        // Ones on the diagonal leave any vector unchanged under TransformPoint, TransformDirection
        // and multiplication.
        return new Matrix4(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);
    }

    #endregion

    #region Operators and Comparison

    /// <summary>
    /// Hash code for dictionary and collection operations
    /// </summary>
    public override int GetHashCode()
    {
        // Collects the sixteen per-component hashes in the same row-major order as the indexer and
        // passes them to HashCombiner.ComputeHash to produce the single result.
        int[] hashes = new int[16];
        hashes[0] = M11.GetHashCode();
        hashes[1] = M12.GetHashCode();
        hashes[2] = M13.GetHashCode();
        hashes[3] = M14.GetHashCode();
        hashes[4] = M21.GetHashCode();
        hashes[5] = M22.GetHashCode();
        hashes[6] = M23.GetHashCode();
        hashes[7] = M24.GetHashCode();
        hashes[8] = M31.GetHashCode();
        hashes[9] = M32.GetHashCode();
        hashes[10] = M33.GetHashCode();
        hashes[11] = M34.GetHashCode();
        hashes[12] = M41.GetHashCode();
        hashes[13] = M42.GetHashCode();
        hashes[14] = M43.GetHashCode();
        hashes[15] = M44.GetHashCode();
        return HashCombiner.ComputeHash(hashes);
    }

    /// <summary>
    /// Equality comparison with another object
    /// </summary>
    public override bool Equals(object obj)
    {
        // Anything that is not a boxed Matrix4, null included, is unequal. Otherwise the value is
        // unboxed and compared with the element-wise operator.
        if (!(obj is Matrix4)) return false;
        return this == (Matrix4)obj;
    }

    /// <summary>
    /// Static equality comparison operator for matrices
    /// </summary>
    public static bool operator ==(Matrix4 left, Matrix4 right)
    {
        // Compares the matrices element by element through the indexer with exact float equality
        // and stops at the first mismatch. No tolerance is applied, and a NaN element never equals
        // itself, so such a matrix is unequal to its own copy.
        for (int i = 0; i < 16; i++)
        {
            if (left[i] != right[i]) return false;
        }
        return true;
    }

    /// <summary>
    /// Inequality comparison operator for matrices
    /// </summary>
    public static bool operator !=(Matrix4 left, Matrix4 right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Indexer for accessing matrix components by row-major index
    /// </summary>
    private float this[int index]
    {
        get
        {
            // Index 0 to 15 walks the fields row by row, matching the declaration order. Any other
            // index throws IndexOutOfRangeException.
            switch (index)
            {
                case 0: return M11;
                case 1: return M12;
                case 2: return M13;
                case 3: return M14;
                case 4: return M21;
                case 5: return M22;
                case 6: return M23;
                case 7: return M24;
                case 8: return M31;
                case 9: return M32;
                case 10: return M33;
                case 11: return M34;
                case 12: return M41;
                case 13: return M42;
                case 14: return M43;
                case 15: return M44;
                default: throw new IndexOutOfRangeException();
            }
        }
        set
        {
            // The setter only writes into a variable such as a local or a ref parameter, which is
            // how TryInvert fills its cofactor and result matrices.
            switch (index)
            {
                case 0: M11 = value; break;
                case 1: M12 = value; break;
                case 2: M13 = value; break;
                case 3: M14 = value; break;
                case 4: M21 = value; break;
                case 5: M22 = value; break;
                case 6: M23 = value; break;
                case 7: M24 = value; break;
                case 8: M31 = value; break;
                case 9: M32 = value; break;
                case 10: M33 = value; break;
                case 11: M34 = value; break;
                case 12: M41 = value; break;
                case 13: M42 = value; break;
                case 14: M43 = value; break;
                case 15: M44 = value; break;
                default: throw new IndexOutOfRangeException();
            }
        }
    }

    #endregion

    #region Conversion Methods

    /// <summary>
    /// Converts matrix to float array representation
    /// </summary>
    public float[] ToArray()
    {
        // Produces a new 16-element array in row-major order, so element [4] is M21.
        float[] result = new float[16];
        for (int i = 0; i < 16; i++)
        {
            result[i] = this[i];
        }
        return result;
    }

    /// <summary>
    /// Static factory method for creating matrix from a 16-element float array
    /// </summary>
    public static Matrix4 FromArray(float[] values)
    {
        // Exactly sixteen values are required. Any other length throws ArgumentException, and a
        // null array fails when its Length is read.
        if (values.Length != 16)
        {
            throw new ArgumentException(StringTable.kjf(1874181922));
        }
        // Starts from an all-zero struct and then overwrites every field from the array in
        // row-major order.
        Matrix4 result = new Matrix4();
        result.M11 = values[0]; result.M12 = values[1]; result.M13 = values[2]; result.M14 = values[3];
        result.M21 = values[4]; result.M22 = values[5]; result.M23 = values[6]; result.M24 = values[7];
        result.M31 = values[8]; result.M32 = values[9]; result.M33 = values[10]; result.M34 = values[11];
        result.M41 = values[12]; result.M42 = values[13]; result.M43 = values[14]; result.M44 = values[15];
        return result;
    }

    /// <summary>
    /// Parses matrix from space-separated string representation
    /// </summary>
    public static Matrix4 Parse(string s)
    {
        // Splits on single spaces and parses each part with the invariant culture. Repeated spaces
        // leave empty parts that float.Parse rejects with FormatException, and a count other than
        // sixteen reaches FromArray's ArgumentException.
        string[] parts = s.Split(' ');
        return FromArray(parts.Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray());
    }

    /// <summary>
    /// String representation of matrix with invariant culture formatting
    /// </summary>
    public override string ToString()
    {
        // Formats each element with invariant number formatting, so decimal separators do not
        // depend on the current culture, and appends the StringTable separator after each one.
        StringBuilder sb = new StringBuilder();
        float[] array = ToArray();
        for (int i = 0; i < array.Length; i++)
        {
            float num = array[i];
            sb.Append(num.ToString(NumberFormatInfo.InvariantInfo) + StringTable.kjf(1874120500));
        }
        // The array always has sixteen elements, so the builder is never empty here, and removing
        // the last character drops what was appended after the final element.
        sb.Remove(sb.Length - 1, 1);
        return sb.ToString();
    }

    /// <summary>
    /// String representation of matrix with custom format specifier
    /// </summary>
    public string ToString(string format)
    {
        // Same as the parameterless overload, except that each element uses the given numeric
        // format string, still with invariant culture.
        StringBuilder sb = new StringBuilder();
        float[] array = ToArray();
        for (int i = 0; i < array.Length; i++)
        {
            float num = array[i];
            sb.Append(num.ToString(format, NumberFormatInfo.InvariantInfo) + StringTable.kjf(1874120500));
        }
        sb.Remove(sb.Length - 1, 1);
        return sb.ToString();
    }

    #endregion

    #region Matrix Operations

    /// <summary>
    /// Matrix multiplication operator for 4x4 matrix transformations
    /// </summary>
    public static Matrix4 operator *(Matrix4 left, Matrix4 right)
    {
        // Standard row-by-column product: entry (r,c) is the dot product of left's row r and
        // right's column c. With row vectors, v * (A * B) equals (v * A) * B, so A's transform is
        // applied first. The product is not commutative.
        return new Matrix4(
            left.M11 * right.M11 + left.M12 * right.M21 + left.M13 * right.M31 + left.M14 * right.M41,
            left.M11 * right.M12 + left.M12 * right.M22 + left.M13 * right.M32 + left.M14 * right.M42,
            left.M11 * right.M13 + left.M12 * right.M23 + left.M13 * right.M33 + left.M14 * right.M43,
            left.M11 * right.M14 + left.M12 * right.M24 + left.M13 * right.M34 + left.M14 * right.M44,
            left.M21 * right.M11 + left.M22 * right.M21 + left.M23 * right.M31 + left.M24 * right.M41,
            left.M21 * right.M12 + left.M22 * right.M22 + left.M23 * right.M32 + left.M24 * right.M42,
            left.M21 * right.M13 + left.M22 * right.M23 + left.M23 * right.M33 + left.M24 * right.M43,
            left.M21 * right.M14 + left.M22 * right.M24 + left.M23 * right.M34 + left.M24 * right.M44,
            left.M31 * right.M11 + left.M32 * right.M21 + left.M33 * right.M31 + left.M34 * right.M41,
            left.M31 * right.M12 + left.M32 * right.M22 + left.M33 * right.M32 + left.M34 * right.M42,
            left.M31 * right.M13 + left.M32 * right.M23 + left.M33 * right.M33 + left.M34 * right.M43,
            left.M31 * right.M14 + left.M32 * right.M24 + left.M33 * right.M34 + left.M34 * right.M44,
            left.M41 * right.M11 + left.M42 * right.M21 + left.M43 * right.M31 + left.M44 * right.M41,
            left.M41 * right.M12 + left.M42 * right.M22 + left.M43 * right.M32 + left.M44 * right.M42,
            left.M41 * right.M13 + left.M42 * right.M23 + left.M43 * right.M33 + left.M44 * right.M43,
            left.M41 * right.M14 + left.M42 * right.M24 + left.M43 * right.M34 + left.M44 * right.M44
        );
    }

    /// <summary>
    /// Creates scale matrix from per-axis scale factors
    /// </summary>
    public static Matrix4 CreateScale(Vector3 scale)
    {
        // Puts the per-axis factors on the diagonal and keeps M44 at 1, so a point (1,1,1) scaled
        // by (2,3,4) becomes (2,3,4).
        return new Matrix4(scale.X, 0f, 0f, 0f, 0f, scale.Y, 0f, 0f, 0f, 0f, scale.Z, 0f, 0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Creates X-axis rotation matrix from rotation angle in radians
    /// </summary>
    public static Matrix4 CreateRotationX(float f)
    {
        // The three axis helpers pass a unit axis to CreateRotation, so its normalisation has no
        // effect for them.
        return CreateRotation(f, new Vector3(1f, 0f, 0f));
    }

    /// <summary>
    /// Creates Y-axis rotation matrix from rotation angle in radians
    /// </summary>
    public static Matrix4 CreateRotationY(float f)
    {
        return CreateRotation(f, new Vector3(0f, 1f, 0f));
    }

    /// <summary>
    /// Creates Z-axis rotation matrix from rotation angle in radians
    /// </summary>
    public static Matrix4 CreateRotationZ(float f)
    {
        return CreateRotation(f, new Vector3(0f, 0f, 1f));
    }

    /// <summary>
    /// Creates rotation matrix from angle around arbitrary axis using Rodrigues' formula
    /// </summary>
    public static Matrix4 CreateRotation(float f, Vector3 axis)
    {
        // The axis is normalised first, so its length does not change the angle. Cosine and sine
        // are computed in double and narrowed to float.
        Vector3 faxis = Vector3.Normalized(axis);
        float num = (float)Math.Cos((double)f);
        float num2 = (float)Math.Sin((double)f);
        // Rodrigues' rotation written for row vectors. For the X axis at f = pi/2, c = 0 and s =
        // 1, so M23 = 1 and M32 = -1, and TransformDirection turns (0,1,0) into (0,0,1). The
        // fourth row and column stay those of the identity, so the result has no translation.
        return new Matrix4(
            faxis.X * faxis.X * (1f - num) + num,
            faxis.Y * faxis.X * (1f - num) + faxis.Z * num2,
            faxis.X * faxis.Z * (1f - num) - faxis.Y * num2,
            0f,
            faxis.X * faxis.Y * (1f - num) - faxis.Z * num2,
            faxis.Y * faxis.Y * (1f - num) + num,
            faxis.Y * faxis.Z * (1f - num) + faxis.X * num2,
            0f,
            faxis.X * faxis.Z * (1f - num) + faxis.Y * num2,
            faxis.Y * faxis.Z * (1f - num) - faxis.X * num2,
            faxis.Z * faxis.Z * (1f - num) + num,
            0f,
            0f, 0f, 0f, 1f
        );
    }

    /// <summary>
    /// Creates rotation matrix from quaternion representation
    /// </summary>
    public static Matrix4 FromQuaternion(Vector42 q)
    {
        // Precomputes the squares and cross products of the quaternion components, with W used as
        // the scalar part.
        float num = q.X * q.X;
        float num2 = q.Y * q.Y;
        float num3 = q.Z * q.Z;
        float num4 = q.X * q.Y;
        float num5 = q.Z * q.W;
        float num6 = q.Z * q.X;
        float num7 = q.Y * q.W;
        float num8 = q.Y * q.Z;
        float num9 = q.X * q.W;
        // Starts from the identity so the fourth row and column stay (0,0,0,1). Only the upper 3x3
        // block is overwritten below.
        Matrix4 result = Identity();
        // The diagonal uses 1 - 2(a + b), which gives a pure rotation only when q has unit length.
        // For q = (0,0,0,1) every product is zero and the result is the identity.
        result.M11 = 1f - 2f * (num2 + num3);
        result.M12 = 2f * (num4 + num5);
        result.M13 = 2f * (num6 - num7);
        result.M21 = 2f * (num4 - num5);
        result.M22 = 1f - 2f * (num3 + num);
        result.M23 = 2f * (num8 + num9);
        result.M31 = 2f * (num6 + num7);
        result.M32 = 2f * (num8 - num9);
        result.M33 = 1f - 2f * (num2 + num);
        return result;
    }

    /// <summary>
    /// Creates translation matrix from 3D vector displacement
    /// </summary>
    public static Matrix4 CreateTranslation(Vector3 translation)
    {
        float m11 = 1f, m12 = 0f, m13 = 0f, m14 = 0f, m21 = 0f;
        float m22 = 1f, m23 = 0f, m24 = 0f, m31 = 0f, m32 = 0f;
        float m33 = 1f, m34 = 0f;
        // The displacement goes in the fourth row, M41 to M43, because TransformPoint adds
        // this[12], this[13] and this[14]. Translating by (1,2,3) moves the origin to (1,2,3).
        return new Matrix4(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, translation.X, translation.Y, translation.Z, 1f);
    }

    /// <summary>
    /// Transforms 3D point by matrix including translation and perspective division
    /// </summary>
    /// <param name="lhs">Source 3D point</param>
    /// <returns>Transformed point</returns>
    public Vector3 TransformPoint(Vector3 lhs)
    {
        // Multiplies the point as the row vector (x, y, z, 1) by the matrix, so the fourth row
        // contributes the translation.
        float num = this[0] * lhs.X + this[4] * lhs.Y + this[8] * lhs.Z + this[12];
        float num2 = this[1] * lhs.X + this[5] * lhs.Y + this[9] * lhs.Z + this[13];
        float num3 = this[2] * lhs.X + this[6] * lhs.Y + this[10] * lhs.Z + this[14];
        // The homogeneous w comes from the fourth column and each coordinate is divided by it. For
        // affine matrices w is 1. If w is 0, float division gives infinity or NaN rather than
        // throwing.
        float num4 = 1f / (this[3] * lhs.X + this[7] * lhs.Y + this[11] * lhs.Z + this[15]);
        return new Vector3(num * num4, num2 * num4, num3 * num4);
    }

    /// <summary>
    /// Transforms 3D direction vector by matrix (ignores translation component)
    /// Used for normal vectors and directional calculations
    /// </summary>
    public Vector3 TransformDirection(Vector3 lhs)
    {
        // Uses only the upper 3x3 block, so translation in the fourth row and the fourth column
        // have no effect and no division by w takes place.
        float num = this[0] * lhs.X + this[4] * lhs.Y + this[8] * lhs.Z;
        float num2 = this[1] * lhs.X + this[5] * lhs.Y + this[9] * lhs.Z;
        float num3 = this[2] * lhs.X + this[6] * lhs.Y + this[10] * lhs.Z;
        return new Vector3(num, num2, num3);
    }

    /// <summary>
    /// Transforms 4-component vector by matrix in homogeneous coordinates
    /// </summary>
    public Vector42 TransformQuaternion(Vector42 lhs)
    {
        // Full row-vector product of (X, Y, Z, W) with all sixteen elements. W scales the
        // translation row, and unlike TransformPoint the result is not divided by its last
        // component.
        return new Vector42(this[0] * lhs.X + this[4] * lhs.Y + this[8] * lhs.Z + this[12] * lhs.W, 
            this[1] * lhs.X + this[5] * lhs.Y + this[9] * lhs.Z + this[13] * lhs.W, 
            this[2] * lhs.X + this[6] * lhs.Y + this[10] * lhs.Z + this[14] * lhs.W, 
            this[3] * lhs.X + this[7] * lhs.Y + this[11] * lhs.Z + this[15] * lhs.W);
    }
    #endregion

    #region Matrix Inversion

    /// <summary>
    /// Creates inverted copy of matrix; returns zero matrix if inversion is not possible
    /// </summary>
    public static Matrix4 Inverse(Matrix4 matrix)
    {
        // Starts from the all-zero default. TryInvert leaves it untouched when the determinant is
        // exactly zero, so a singular matrix yields the zero matrix instead of an exception.
        Matrix4 result = default(Matrix4);
        TryInvert(matrix, ref result);
        return result;
    }

    /// <summary>
    /// Creates transposed copy of matrix (swaps rows and columns)
    /// </summary>
    public static Matrix4 Transpose(Matrix4 matrix)
    {
        // Element (r,c) of the result is element (c,r) of the input. Reading indices 0, 4, 8, 12
        // first takes the input's first column as the new first row.
        return new Matrix4(matrix[0], matrix[4], matrix[8], matrix[12], matrix[1], matrix[5], matrix[9], matrix[13], matrix[2], matrix[6], matrix[10], matrix[14], matrix[3], matrix[7], matrix[11], matrix[15]);
    }

    /// <summary>
    /// Calculates matrix determinant for invertibility check
    /// </summary>
    public float Determinant()
    {
        // Six 2x2 minors from rows 3 and 4 are shared by the four 3x3 minors of the expansion
        // along the first row below. For the identity only m5125 is 1, so the result is M11 * M22
        // * 1 = 1.
        float m5125 = M33 * M44 - M34 * M43;
        float m1922 = M32 * M44 - M34 * M42;
        float m1617 = M32 * M43 - M33 * M42;
        float m2078 = M31 * M44 - M34 * M41;
        float m3 = M31 * M43 - M33 * M41;
        float m652 = M31 * M42 - M32 * M41;
        return M11 * (M22 * m5125 - M23 * m1922 + M24 * m1617) - M12 * (M21 * m5125 - M23 * m2078 + M24 * m3) + M13 * (M21 * m1922 - M22 * m2078 + M24 * m652) - M14 * (M21 * m1617 - M22 * m3 + M23 * m652);
    }

    /// <summary>
    /// Direct matrix inversion using cofactors and determinant
    /// </summary>
    private static bool TryInvert(Matrix4 source, ref Matrix4 result)
    {
        // Builds the adjugate, the transposed cofactor matrix, entry by entry. Dividing it by the
        // determinant gives the inverse.
        Matrix4 cofactors;
        cofactors = default(Matrix4);
        cofactors[0] = source[5] * source[10] * source[15] - source[5] * source[11] * source[14] - source[9] * source[6] * source[15] + source[9] * source[7] * source[14] + source[13] * source[6] * source[11] - source[13] * source[7] * source[10];
        cofactors[4] = -source[4] * source[10] * source[15] + source[4] * source[11] * source[14] + source[8] * source[6] * source[15] - source[8] * source[7] * source[14] - source[12] * source[6] * source[11] + source[12] * source[7] * source[10];
        cofactors[8] = source[4] * source[9] * source[15] - source[4] * source[11] * source[13] - source[8] * source[5] * source[15] + source[8] * source[7] * source[13] + source[12] * source[5] * source[11] - source[12] * source[7] * source[9];
        cofactors[12] = -source[4] * source[9] * source[14] + source[4] * source[10] * source[13] + source[8] * source[5] * source[14] - source[8] * source[6] * source[13] - source[12] * source[5] * source[10] + source[12] * source[6] * source[9];
        cofactors[1] = -source[1] * source[10] * source[15] + source[1] * source[11] * source[14] + source[9] * source[2] * source[15] - source[9] * source[3] * source[14] - source[13] * source[2] * source[11] + source[13] * source[3] * source[10];
        cofactors[5] = source[0] * source[10] * source[15] - source[0] * source[11] * source[14] - source[8] * source[2] * source[15] + source[8] * source[3] * source[14] + source[12] * source[2] * source[11] - source[12] * source[3] * source[10];
        cofactors[9] = -source[0] * source[9] * source[15] + source[0] * source[11] * source[13] + source[8] * source[1] * source[15] - source[8] * source[3] * source[13] - source[12] * source[1] * source[11] + source[12] * source[3] * source[9];
        cofactors[13] = source[0] * source[9] * source[14] - source[0] * source[10] * source[13] - source[8] * source[1] * source[14] + source[8] * source[2] * source[13] + source[12] * source[1] * source[10] - source[12] * source[2] * source[9];
        cofactors[2] = source[1] * source[6] * source[15] - source[1] * source[7] * source[14] - source[5] * source[2] * source[15] + source[5] * source[3] * source[14] + source[13] * source[2] * source[7] - source[13] * source[3] * source[6];
        cofactors[6] = -source[0] * source[6] * source[15] + source[0] * source[7] * source[14] + source[4] * source[2] * source[15] - source[4] * source[3] * source[14] - source[12] * source[2] * source[7] + source[12] * source[3] * source[6];
        cofactors[10] = source[0] * source[5] * source[15] - source[0] * source[7] * source[13] - source[4] * source[1] * source[15] + source[4] * source[3] * source[13] + source[12] * source[1] * source[7] - source[12] * source[3] * source[5];
        cofactors[14] = -source[0] * source[5] * source[14] + source[0] * source[6] * source[13] + source[4] * source[1] * source[14] - source[4] * source[2] * source[13] - source[12] * source[1] * source[6] + source[12] * source[2] * source[5];
        cofactors[3] = -source[1] * source[6] * source[11] + source[1] * source[7] * source[10] + source[5] * source[2] * source[11] - source[5] * source[3] * source[10] - source[9] * source[2] * source[7] + source[9] * source[3] * source[6];
        cofactors[7] = source[0] * source[6] * source[11] - source[0] * source[7] * source[10] - source[4] * source[2] * source[11] + source[4] * source[3] * source[10] + source[8] * source[2] * source[7] - source[8] * source[3] * source[6];
        cofactors[11] = -source[0] * source[5] * source[11] + source[0] * source[7] * source[9] + source[4] * source[1] * source[11] - source[4] * source[3] * source[9] - source[8] * source[1] * source[7] + source[8] * source[3] * source[5];
        cofactors[15] = source[0] * source[5] * source[10] - source[0] * source[6] * source[9] - source[4] * source[1] * source[10] + source[4] * source[2] * source[9] + source[8] * source[1] * source[6] - source[8] * source[2] * source[5];
        // The determinant is the first row of the source expanded against the first column of the
        // adjugate. For a uniform scale of 2, cofactors[0] is 2*2*1 = 4 and the determinant is 2*4
        // = 8.
        float num = source[0] * cofactors[0] + source[1] * cofactors[4] + source[2] * cofactors[8] + source[3] * cofactors[12];
        // Only an exact zero is rejected. A nearly singular matrix still passes and can produce
        // very large elements.
        if (num == 0f)
        {
            return false;
        }
        // The reciprocal is taken once and each adjugate entry is multiplied by it. In the
        // scale-of-2 case, result[0] becomes 4 * (1/8) = 0.5.
        num = 1f / num;
        for (int i = 0; i < 16; i++)
        {
            // Writes through the ref parameter, so the caller's variable receives the inverse only
            // on this successful path.
            result[i] = cofactors[i] * num;
        }
        return true;
    }
    #endregion
}
