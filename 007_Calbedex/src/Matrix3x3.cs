/*
 * Stores a 2D homogeneous transform as nine floats in a column-major array, with factories,
 * element access, equality, multiplication and point/vector transforms. The constructor and
 * FromArray give each instance its own array, but the struct holds it by reference, so copies of
 * one value share it and a Set call on one copy shows in all. The point transforms divide by the
 * bottom row (indices 2, 5, 8); for Identity, Translation, Rotation and Scale that divisor is 1.
 */
using System;

/// <summary> 3x3 matrix for 2d </summary>
internal struct Matrix3x3
{
    // 3x3 matrix using the following layout
    // [0] [3] [6]
    // [1] [4] [7]
    // [2] [5] [8]

    // Matrix is column major -> multiplication by vector [1, 0 ,0] gives the first column as the result

    // Float array contains the following
    // [0]       - M11
    // [1]       - M12
    // [2]       - M13
    // [3]       - M21
    // [4]       - M22
    // [5]       - M23
    // [6]       - Tx
    // [7]       - Ty
    // [8]       - W

    private float[] m_matrix;

    /// <summary>
    /// Arguments fill the array in storage order: the first three are column 0, the next three
    /// column 1, then Tx, Ty, W as column 2.
    /// </summary>
    public Matrix3x3(float M11, float M12, float M13, float M21, float M22, float M23, float Tx, float Ty, float W)
	{
		this.m_matrix = new float[] { M11, M12, M13, M21, M22, M23, Tx, Ty, W };
	}

	/////////////////////////////////////////////////////////////////////////////
	/// "Factory" methods

	public static Matrix3x3 Zero()
    {
        return new Matrix3x3(0, 0, 0, 0, 0, 0, 0, 0, 0);
    }

    public static Matrix3x3 Identity()
    {
        return new Matrix3x3(1, 0, 0, 0, 1, 0, 0, 0, 1);
    }

    /// <summary>
    /// Combines the nine element hashes in storage order through HashCalculator2.
    /// </summary>
    public override int GetHashCode()
    {
        int[] hashCodes = new int[9];
        hashCodes[0] = m_matrix[0].GetHashCode();
        hashCodes[1] = m_matrix[1].GetHashCode();
        hashCodes[2] = m_matrix[2].GetHashCode();
        hashCodes[3] = m_matrix[3].GetHashCode();
        hashCodes[4] = m_matrix[4].GetHashCode();
        hashCodes[5] = m_matrix[5].GetHashCode();
        hashCodes[6] = m_matrix[6].GetHashCode();
        hashCodes[7] = m_matrix[7].GetHashCode();
        hashCodes[8] = m_matrix[8].GetHashCode();

        return HashCalculator2.ComputeHash(hashCodes);
	}

    ///////////////////////////////////////////////////////////////////////////////

    public override bool Equals(Object o)
    {
        // Null or any non-Matrix3x3 object gives false; otherwise element-wise ==.
        if (!(o is Matrix3x3))
            return false;
        return this == (Matrix3x3)o;
	}

    ///////////////////////////////////////////////////////////////////////////////

    public static bool operator ==(Matrix3x3 left, Matrix3x3 right)
    {
        // Exact float comparison of all nine elements, stopping at the first mismatch; a NaN
        // element makes a matrix unequal even to itself.
        for (int i = 0; i < 9; i++)
        {
            if (left.m_matrix[i] != right.m_matrix[i])
            {
                return false;
            }
        }

        return true;
    }

    ///////////////////////////////////////////////////////////////////////////////

    public static bool operator !=(Matrix3x3 left, Matrix3x3 right)
    {
        return !(left == right);
    }

    /////////////////////////////////////////////////////////////////////////////

    public float[] ToArray()
    {
        // Returns a copy, so changing the returned array leaves the matrix untouched.
        return (float[])m_matrix.Clone();
    }

    public static Matrix3x3 FromArray(float[] args)
    {
        if (args.Length != 9)
            throw new ArgumentException(ResourceStringLoader.LookupString(1372473695));

        // new Matrix3x3() leaves the array null, so it is assigned right away; cloning keeps the
        // caller's array separate.
        var m = new Matrix3x3();
        m.m_matrix = (float[])args.Clone();
        return m;
	}

    /// <summary>
    /// Accessor names give column then row: GetM01 is index 1 (column 0, row 1), GetM10 index 3
    /// (column 1, row 0), and GetM20/GetM21 are Tx/Ty.
    /// </summary>
    public float GetM00()
    {
        return m_matrix[0];
    }

    public void SetM00(float value)
    {
        m_matrix[0] = value;
    }
    public float GetM01()
    {
        return m_matrix[1];
    }

    public void SetM01(float value)
    {
        m_matrix[1] = value;
    }
    public float GetM02()
    {
        return m_matrix[2];
    }

    public void SetM02(float value)
    {
        m_matrix[2] = value;
    }

    public float GetM10()
    {
        return m_matrix[3];
    }

    public void SetM10(float value)
    {
        m_matrix[3] = value;
    }

    public float GetM11()
    {
        return m_matrix[4];
    }

    public void SetM11(float value)
    {
        m_matrix[4] = value;
    }

    public float GetM12()
    {
        return m_matrix[5];
    }

    public void SetM12(float value)
    {
        m_matrix[5] = value;
    }

    public float GetM20()
    {
        return m_matrix[6];
    }

    public void SetM20(float value)
    {
        m_matrix[6] = value;
    }

    public float GetM21()
    {
        return m_matrix[7];
    }

    public void SetM21(float value)
    {
        m_matrix[7] = value;
    }

    public float GetM22()
    {
        return m_matrix[8];
    }

    public void SetM22(float value)
    {
        m_matrix[8] = value;
    }

    /// <summary>
    /// Matrix multiplication.
    /// </summary>
    /// <returns>The multiply.</returns>
    public static Matrix3x3 operator *(Matrix3x3 left, Matrix3x3 right)
    {
        // Entry (column x, row y) sums left's column x against right's row y, which in this layout
        // equals the conventional right × left, so left acts first. Example: Translation(tx,ty) *
        // Scale(sx,sy) puts sx·tx at index 6, translate then scale.
        Matrix3x3 result = Zero();

        for (int y = 0; y < 3; y++)
        {
            for (int x = 0; x < 3; x++)
            {
                for (int i = 0; i < 3; i++)
                {
                    result.m_matrix[x * 3 + y] += left.m_matrix[x * 3 + i] * right.m_matrix[y + i * 3];
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Translation 2d
    /// </summary>
    public static Matrix3x3 Translation(Float2 value)
    {
        Float2 v = value;
        // Tx and Ty go to indices 6 and 7, which TransformPoint adds and TransformVector skips.
        return new Matrix3x3(1, 0, 0, 0, 1, 0, v.X, value.Y, 1);
    }

	/// <summary>
	/// Rotation 2d
	/// </summary>
	public static Matrix3x3 Rotation(float args)
    {
        float cos = (float)Math.Cos(args);
        float sin = (float)Math.Sin(args);

        // Angle in radians; x' = cos·x − sin·y and y' = sin·x + cos·y, so Rotation(π/2) sends
        // (1,0) to about (0,1).
        return new Matrix3x3(cos, sin, 0, -sin, cos, 0, 0, 0, 1);
    }

	/// <summary>
	/// Scale in 2d
	/// </summary>
	public static Matrix3x3 Scale(Float2 value)
    {
        return new Matrix3x3(value.X, 0, 0, 0, value.Y, 0, 0, 0, 1);
    }

    ///////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Transform.
    /// </summary>
    /// <returns>The transformed point.</returns>
    public Float2 ProjectPoint(Vector2 value)
    {
        // Vector multiplication
        double x = m_matrix[0] * value.X + m_matrix[3] * value.Y + m_matrix[6];
        double y = m_matrix[1] * value.X + m_matrix[4] * value.Y + m_matrix[7];
        // The bottom-row divisor is computed in double, narrowed to float only at the end; a zero
        // divisor gives infinite or NaN coordinates, not an exception.
        double z = 1.0 / (m_matrix[2] * value.X + m_matrix[5] * value.Y + m_matrix[8]);

        return new Float2((float)(x * z), (float)(y * z));
    }

    /// <summary>
    /// Transform.
    /// </summary>
    public Float2 TransformPoint(Float2 value)
    {
       // Vector multiplication
        float x = m_matrix[0] * value.X + m_matrix[3] * value.Y + m_matrix[6];
        float y = m_matrix[1] * value.X + m_matrix[4] * value.Y + m_matrix[7];
        // Same as ProjectPoint, but all in float.
        float z = 1f / (m_matrix[2] * value.X + m_matrix[5] * value.Y + m_matrix[8]);

        return new Float2(x * z, y * z);
    }

    /// <summary>
    /// Transform a vector, without translation
    /// </summary>
    /// <returns>The transformed vector</returns>
    public Float2 TransformVector(Float2 value)
    {
        // Uses only the 2x2 part, so translation and the bottom row are ignored and nothing is
        // divided.
        return new Float2(m_matrix[0] * value.X + m_matrix[3] * value.Y, m_matrix[1] * value.X + m_matrix[4] * value.Y);
    }
}
