using System;

/// <summary>
/// 4x4 matrix of doubles for Vector32 points, laid out as Matrix4: row by row, translation in row 4
/// (Element41..Element43), points taken as row vectors multiplied on the left, so with A * B the
/// transform A applies first.
/// </summary>
internal struct Matrix4x4
{
    public double Element11, Element12, Element13, Element14;
    public double Element21, Element22, Element23, Element24;
    public double Element31, Element32, Element33, Element34;
    public double Element41, Element42, Element43, Element44;

    private Matrix4x4(double[] m)
    {
        Element11 = m[0]; Element12 = m[1]; Element13 = m[2]; Element14 = m[3];
        Element21 = m[4]; Element22 = m[5]; Element23 = m[6]; Element24 = m[7];
        Element31 = m[8]; Element32 = m[9]; Element33 = m[10]; Element34 = m[11];
        Element41 = m[12]; Element42 = m[13]; Element43 = m[14]; Element44 = m[15];
    }

    private double[] ToArray()
    {
        return new[]
        {
            Element11, Element12, Element13, Element14, Element21, Element22, Element23, Element24,
            Element31, Element32, Element33, Element34, Element41, Element42, Element43, Element44
        };
    }

    public static Matrix4x4 Zero() => new Matrix4x4(new double[16]);

    public static Matrix4x4 Identity() => CreateScale(1, 1, 1);

    public static Matrix4x4 CreateScale(double x, double y, double z)
    {
        return new Matrix4x4(new[] { x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1.0 });
    }

    public static Matrix4x4 CreateTranslation(double x, double y, double z)
    {
        return new Matrix4x4(new[] { 1.0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1 });
    }

    public static Matrix4x4 CreateTranslation(Vector32 translation) => CreateTranslation(translation.X, translation.Y, translation.Z);

    /// <summary>Rotation about the Y axis in radians, laid out as Matrix4.CreateRotationY.</summary>
    public static Matrix4x4 CreateRotationY(double angle)
    {
        double c = Math.Cos(angle), s = Math.Sin(angle);
        return new Matrix4x4(new[] { c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1.0 });
    }

    /// <summary>Rotation about the Z axis in radians: (1,0,0) turns towards (0,1,0), as Matrix4.CreateRotationZ.</summary>
    public static Matrix4x4 CreateRotationZ(double angle)
    {
        double c = Math.Cos(angle), s = Math.Sin(angle);
        return new Matrix4x4(new[] { c, s, 0, 0, -s, c, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1.0 });
    }

    public static Matrix4x4 operator *(Matrix4x4 left, Matrix4x4 right)
    {
        double[] a = left.ToArray(), b = right.ToArray(), r = new double[16];
        for (int row = 0; row < 4; row++)
            for (int col = 0; col < 4; col++)
                for (int k = 0; k < 4; k++)
                    r[4 * row + col] += a[4 * row + k] * b[4 * k + col];
        return new Matrix4x4(r);
    }

    /// <summary>The point as the row vector (x, y, z, 1), divided by the resulting w.</summary>
    public Vector32 TransformPoint(Vector32 p)
    {
        double x = Element11 * p.X + Element21 * p.Y + Element31 * p.Z + Element41;
        double y = Element12 * p.X + Element22 * p.Y + Element32 * p.Z + Element42;
        double z = Element13 * p.X + Element23 * p.Y + Element33 * p.Z + Element43;
        double w = Element14 * p.X + Element24 * p.Y + Element34 * p.Z + Element44;
        return new Vector32(x / w, y / w, z / w);
    }

    /// <summary>The inverse by Gauss-Jordan elimination; a singular matrix gives Zero(), as Matrix4.Inverse does.</summary>
    public static Matrix4x4 Invert(Matrix4x4 matrix)
    {
        double[] a = matrix.ToArray(), inv = Identity().ToArray();
        for (int col = 0; col < 4; col++)
        {
            int pivot = col;
            for (int row = col + 1; row < 4; row++)
                if (Math.Abs(a[4 * row + col]) > Math.Abs(a[4 * pivot + col])) pivot = row;
            if (Math.Abs(a[4 * pivot + col]) < 1e-300) return Zero();
            for (int k = 0; k < 4; k++)
            {
                (a[4 * col + k], a[4 * pivot + k]) = (a[4 * pivot + k], a[4 * col + k]);
                (inv[4 * col + k], inv[4 * pivot + k]) = (inv[4 * pivot + k], inv[4 * col + k]);
            }
            double d = a[4 * col + col];
            for (int k = 0; k < 4; k++) { a[4 * col + k] /= d; inv[4 * col + k] /= d; }
            for (int row = 0; row < 4; row++)
            {
                if (row == col) continue;
                double f = a[4 * row + col];
                for (int k = 0; k < 4; k++) { a[4 * row + k] -= f * a[4 * col + k]; inv[4 * row + k] -= f * inv[4 * col + k]; }
            }
        }
        return new Matrix4x4(inv);
    }
}
