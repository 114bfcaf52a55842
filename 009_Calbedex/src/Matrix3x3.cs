/*
 * Provides a row-major 3x3 float matrix for 2D transforms that treats points as row vectors [x y
 * 1], a serializable project record with IDs and drawing uploads, and factory methods for a
 * look-at view matrix and a perspective projection. With Matrix3x3's * operator, in a * b the
 * transform a applies first, and TransformPoint then divides by the third-column result.
 * MatrixFactory's LookAt puts the camera axes in the first three columns and the translation in
 * row four, the same row-vector layout CreateFrustum uses when it takes w from column four.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

/// <summary>
/// Holds all nine elements in one array in row order (m11, m12, m13, m21, ...). Copying the struct
/// copies only the array reference, so a setter called on a copy also changes the original.
/// </summary>
internal struct Matrix3x3
{
    float[] values;

    public Matrix3x3(float m11, float m12, float m13, float m21, float m22, float m23, float
        m31, float m32, float m33)
    {
        this.values = [m11, m12, m13, m21, m22, m23, m31, m32, m33];
    }

    public static Matrix3x3 Zero()
    {
        return new Matrix3x3(0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
    }

    public static Matrix3x3 Identity()
    {
        return new Matrix3x3(1f, 0.0f, 0.0f, 0.0f, 1f, 0.0f, 0.0f, 0.0f, 1f);
    }

    public override int GetHashCode()
    {
        int[] hashes =
        [
            this.values[0].GetHashCode(), this.values[1].GetHashCode(), this.values[2].GetHashCode(), this.values[3]
                .GetHashCode(), this.values[4].GetHashCode(), this.values[5].GetHashCode(), this.values[6]
                .GetHashCode(), this.values[7].GetHashCode(), this.values[8].GetHashCode()
        ];
        // Hashes the elements in the same row order that == compares them in.
        return HashCombiner.ComputeHash(hashes);
    }

    public override bool Equals(object obj)
    {
        if (!(obj is Matrix3x3))
        {
            return false;
        }

        return this == (Matrix3x3)obj;
    }

    public static bool operator ==(Matrix3x3 left, Matrix3x3 right)
    {
        // Compares exactly with float != and no tolerance, so a NaN element makes a matrix unequal
        // even to itself.
        for (int i = 0; i < 9; i++)
        {
            if (left.values[i] != right.values[i])
            {
                return false;
            }
        }

        return true;
    }

    public static bool operator !=(Matrix3x3 left, Matrix3x3 right)
    {
        return !(left == right);
    }

    public float[] ToArray()
    {
        // Returns a copy, so writes to the returned array leave the matrix unchanged.
        return (float[])this.values.Clone();
    }

    public static Matrix3x3 FromArray(float[] array)
    {
        // Any length other than nine throws ArgumentException. A null array fails earlier, on
        // .Length, with NullReferenceException.
        if (array.Length != 9)
        {
            throw new ArgumentException(StringTable.kjf(1874182117));
        }

        // Clones the input, so later writes to the caller's array do not reach the matrix.
        return new Matrix3x3 { values = (float[])array.Clone() };
    }

    public float GetM11()
    {
        return this.values[0];
    }

    public void SetM11(float f)
    {
        this.values[0] = f;
    }

    public float GetM12()
    {
        return this.values[1];
    }

    public void SetM12(float f)
    {
        this.values[1] = f;
    }

    public float GetM13()
    {
        return this.values[2];
    }

    public void SetM13(float f)
    {
        this.values[2] = f;
    }

    public float GetM21()
    {
        return this.values[3];
    }

    public void SetM21(float f)
    {
        this.values[3] = f;
    }

    public float GetM22()
    {
        return this.values[4];
    }

    public void SetM22(float f)
    {
        this.values[4] = f;
    }

    public float GetM23()
    {
        return this.values[5];
    }

    public void SetM23(float f)
    {
        this.values[5] = f;
    }

    public float GetM31()
    {
        return this.values[6];
    }

    public void SetM31(float f)
    {
        this.values[6] = f;
    }

    public float GetM32()
    {
        return this.values[7];
    }

    public void SetM32(float f)
    {
        this.values[7] = f;
    }

    public float GetM33()
    {
        return this.values[8];
    }

    public void SetM33(float f)
    {
        this.values[8] = f;
    }

    public static Matrix3x3 operator *(Matrix3x3 left, Matrix3x3 right)
    {
        // Starts from zero because the inner loop accumulates with +=.
        Matrix3x3 result = Zero();
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                for (int k = 0; k < 3; k++)
                {
                    // The entry at row j, column i sums row j of left times column i of right. For
                    // example, FromScale((2,2)) * FromTranslation((1,0)) has third row [1 0 1] and
                    // sends (1,1) to (3,2).
                    int index = j * 3 + i;
                    result.values[index] += left.values[j * 3 + k] * right.values[i + k * 3];
                }
            }
        }

        return result;
    }

    public static Matrix3x3 FromScale(Float2 scale)
    {
        return new Matrix3x3(scale.X, 0.0f, 0.0f, 0.0f, scale.Y, 0.0f, 0.0f, 0.0f, 1f);
    }

    public static Matrix3x3 FromRotation(float a)
    {
        float cos = (float)Math.Cos((double)a);
        float sin = (float)Math.Sin((double)a);
        // The angle is in radians. With row vectors, (1,0) maps to (cos a, sin a), so a = π/2
        // turns (1,0) into (0,1).
        return new Matrix3x3(cos, sin, 0.0f, -sin, cos, 0.0f, 0.0f, 0.0f, 1f);
    }

    public static Matrix3x3 FromTranslation(Float2 translation)
    {
        // The translation sits in the third row, which TransformPoint adds through the point's
        // implicit 1.
        return new Matrix3x3(1f, 0.0f, 0.0f, 0.0f, 1f, 0.0f, translation.X, translation.Y, 1f);
    }

    /// <summary>
    /// Uses the same mapping as the Float2 overload but takes a Vector2 and narrows each result to
    /// float.
    /// </summary>
    public Float2 TransformPoint(Vector2 point)
    {
        double dx = this.values[0] * point.X + this.values[3] *
            point.Y + this.values[6];
        double dy = this.values[1] * point.X + this.values[4] *
            point.Y + this.values[7];
        // The third-column sum is the homogeneous w, which is 1 for the scale, rotation and
        // translation matrices built here. If it is zero, the reciprocal becomes infinity instead
        // of throwing.
        double dz = 1.0 / (this.values[2] * point.X + this.values[5] *
            point.Y + this.values[8]);
        return new Float2((float)(dx * dz), (float)(dy * dz));
    }

    public Float2 TransformPoint(Float2 point)
    {
        float dx = this.values[0] * point.X + this.values[3] * point.Y + this.values[6];
        float dy = this.values[1] * point.X + this.values[4] * point.Y + this.values[7];
        float dz = 1f / (this.values[2] * point.X + this.values[5] * point.Y + this.values[8]);
        return new Float2(dx * dz, dy * dz);
    }

    public Float2 TransformPointAffine(Float2 point)
    {
        // Uses only the upper-left 2x2 block, so translation and the divide are dropped. Under
        // FromTranslation((5,5)), (1,2) stays (1,2), which suits directions rather than positions.
        float x = this.values[0] * point.X;
        float y = this.values[3] * point.Y;
        return new Float2(x + y, this.values[1] * point.X + this.values[4] * point.Y);
    }
}

/// <summary>
/// Marks ProjectID, Drawings and BuildingBaseID as required for data-contract deserialization;
/// Model is optional.
/// </summary>
internal sealed class ProjectRecord : EntityBase<ProjectKey>
{
    private long projectId;

    [System.Runtime.Serialization.DataMember(IsRequired = false)]
    public ExportOptions5 Model;

    private global::System.Collections.Generic.List<UploadRecord2> drawings;

    private long buildingBaseId;

    [System.Runtime.Serialization.DataMember(IsRequired = true)]
    public long ProjectID
    {
        get
        {
            return projectId;
        }
        set
        {
            projectId = value;
        }
    }

    [System.Runtime.Serialization.DataMember(IsRequired = true)]
    public global::System.Collections.Generic.List<UploadRecord2> Drawings
    {
        get
        {
            return drawings;
        }
        set
        {
            // Stores the caller's list itself, so later changes to that list show through
            // Drawings.
            drawings = value;
        }
    }

    [System.Runtime.Serialization.DataMember(IsRequired = true)]
    public long BuildingBaseID
    {
        get
        {
            return buildingBaseId;
        }
        set
        {
            buildingBaseId = value;
        }
    }
}

internal sealed class MatrixFactory
{
    public static Matrix4x4 LookAt(Vector32 eye, Vector32 target)
    {
        var direction = eye - target;

        var normalized = direction.Normalize();
        // When |Y| is 0.95 or more, the world Y axis is nearly parallel to the view axis, and the
        // cross product in the other overload would shrink toward zero, so X becomes the up vector
        // instead. For example, eye (0,10,0) looking at the origin gives Y = 1 and takes the X
        // branch.
        if (normalized.Y > -0.95 && normalized.Y < 0.95)
        {
            return LookAt(eye, target, new Vector32(0.0, 1.0, 0.0));
        }

        return LookAt(eye, target, new Vector32(1.0, 0.0, 0.0));
    }

    public static Matrix4x4 LookAt(Vector32 eye, Vector32 target, Vector32 up)
    {
        Matrix4x4 w = Matrix4x4.Zero();
        Vector32 direction = eye - target;
        // zAxis points from target back toward eye, so the camera looks along its own negative z.
        Vector32 zAxis = direction.Normalize();
        Vector32 side = Vector32.Cross(up, zAxis);
        Vector32 xAxis = side.Normalize();
        Vector32 yAxis = Vector32.Cross(zAxis, xAxis);
        // Each axis fills a column and row four holds minus its dot product with eye, so a point p
        // maps to axis·(p − eye) on each axis. With eye (0,0,5) and target at the origin, zAxis is
        // (0,0,1), Element43 is −5 and the origin lands at view z = −5.
        w.Element11 = xAxis.X;
        w.Element12 = yAxis.X;
        w.Element13 = zAxis.X;
        w.Element14 = 0.0;
        w.Element21 = xAxis.Y;
        w.Element22 = yAxis.Y;
        w.Element23 = zAxis.Y;
        w.Element24 = 0.0;
        w.Element31 = xAxis.Z;
        w.Element32 = yAxis.Z;
        w.Element33 = zAxis.Z;
        w.Element34 = 0.0;
        w.Element41 = -xAxis.Dot(eye);
        w.Element42 = -yAxis.Dot(eye);
        w.Element43 = -zAxis.Dot(eye);
        w.Element44 = 1.0;
        return w;
    }

    public static double ComputeFieldOfView(double focalLength)
    {
        // Inverts ComputeFocalLength in radians: a focal length of 1 gives 2·atan(1) = π/2.
        return 2.0 * Math.Atan(1.0 / focalLength);
    }

    public static double ComputeFocalLength(double angle)
    {
        // An angle of 0 gives 1/0, which is positive infinity in double arithmetic rather than an
        // exception.
        return 1.0 / Math.Tan(angle * 0.5);
    }

    /// <summary>
    /// Symmetric right-handed perspective with w = -z. aspectRatio scales the width relative to
    /// the height, focalLength divides the near distance, near is the near distance and far is the
    /// far distance. For example, aspectRatio = 2, focalLength = 1, near = 1 and far = 3 give
    /// Element11 = 0.5 and Element22 = 1.
    /// </summary>
    public static Matrix4x4 CreateFrustum(double aspectRatio, double focalLength, double near, double far)
    {
        Matrix4x4 mat = Matrix4x4.Zero();
        // top is the half-height of the near plane, so scaleY reduces to focalLength and scaleX to
        // focalLength / aspectRatio.
        double top = near * (1.0 / focalLength);
        double bottom = -top;
        double left = bottom * aspectRatio;
        double right = top * aspectRatio;
        double scaleX = (2.0 * near) / (right - left);
        double scaleY = (2.0 * near) / (top - bottom);
        // left = -right and bottom = -top, so both off-centre terms are always 0.
        double offsetX = (right + left) / (right - left);
        double offsetY = (top + bottom) / (top - bottom);
        // Maps view depth z = -near to 0 and z = -far to 1 after the divide by w. With near 1 and
        // far 3: z = -1 gives 0/1 and z = -3 gives 3/3.
        double depthScale = -far / (far - near);
        // If near equals far, both depth terms divide by zero and produce infinity or NaN rather
        // than throwing.
        double depthOffset = (-far) * near / (far - near);
        mat.Element11 = scaleX;
        mat.Element12 = 0.0;
        mat.Element13 = offsetX;
        mat.Element14 = 0.0;
        mat.Element21 = 0.0;
        mat.Element22 = scaleY;
        mat.Element23 = offsetY;
        mat.Element24 = 0.0;
        mat.Element31 = 0.0;
        mat.Element32 = 0.0;
        mat.Element33 = depthScale;
        // Visible points have negative view z, so this column gives them a positive w before the
        // divide.
        mat.Element34 = -1.0;
        mat.Element41 = 0.0;
        mat.Element42 = 0.0;
        mat.Element43 = depthOffset;
        mat.Element44 = 0.0;
        return mat;
    }
}

