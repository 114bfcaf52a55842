/*
 * A 2D affine transform in row-vector form, where a point maps as x' = m11*x + m21*y + offsetX and
 * y' = m12*x + m22*y + offsetY. The factory methods build single transforms, and Translate, Scale,
 * Rotate and Skew append them to this matrix in place through MultiplyBy, so each new step acts
 * after the ones already held. Fields change only through Set, the constructors and those
 * composing calls. Inverse and the Transform overloads return new values and leave the matrix as
 * it is.
 */
using System;

internal sealed class Matrix2D
{
    private double m11;

    private double m12;

    private double m21;

    private double m22;

    private double offsetX;

    private double offsetY;

    public Matrix2D()
    {
        SetM11(1.0);
        SetM12(0.0);
        SetM21(0.0);
        SetM22(1.0);
        SetOffsetX(0.0);
        SetOffsetY(0.0);
    }

    /// <summary>
    /// Reads six values in the order m11, m12, m21, m22, offsetX, offsetY; an array with fewer than
    /// six throws IndexOutOfRangeException.
    /// </summary>
    public Matrix2D(double[] values)
    {
        SetM11(values[0]);
        SetM12(values[1]);
        SetM21(values[2]);
        SetM22(values[3]);
        SetOffsetX(values[4]);
        SetOffsetY(values[5]);
    }

    public Matrix2D(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        SetM11(m11);
        SetM12(m12);
        SetM21(m21);
        SetM22(m22);
        SetOffsetX(offsetX);
        SetOffsetY(offsetY);
    }

    public double GetM11()
    {
        return m11;
    }

    private void SetM11(double value)
    {
        m11 = value;
    }

    public double GetM12()
    {
        return m12;
    }

    private void SetM12(double value)
    {
        m12 = value;
    }

    public double GetM21()
    {
        return m21;
    }

    private void SetM21(double value)
    {
        m21 = value;
    }

    public double GetM22()
    {
        return m22;
    }

    private void SetM22(double value)
    {
        m22 = value;
    }

    public double GetOffsetX()
    {
        return offsetX;
    }

    private void SetOffsetX(double value)
    {
        offsetX = value;
    }

    public double GetOffsetY()
    {
        return offsetY;
    }

    private void SetOffsetY(double value)
    {
        offsetY = value;
    }

    /// <summary>
    /// The result applies left first, then right. Example: left = translation (5, 0), right = scale
    /// (2, 2) gives m11 = 2 and offsetX = 5*2 = 10, so the point (1, 0) goes to (1+5)*2 = 12.
    /// </summary>
    private static Matrix2D Multiply(Matrix2D left, Matrix2D right)
    {
        return new Matrix2D(
            left.GetM11() * right.GetM11() + left.GetM12() * right.GetM21(),
            left.GetM11() * right.GetM12() + left.GetM12() * right.GetM22(),
            left.GetM21() * right.GetM11() + left.GetM22() * right.GetM21(),
            left.GetM21() * right.GetM12() + left.GetM22() * right.GetM22(),
            left.GetOffsetX() * right.GetM11() + left.GetOffsetY() * right.GetM21() + right.GetOffsetX(),
            left.GetOffsetX() * right.GetM12() + left.GetOffsetY() * right.GetM22() + right.GetOffsetY());
    }

    public void Set(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        SetM11(m11);
        SetM12(m12);
        SetM21(m21);
        SetM22(m22);
        SetOffsetX(offsetX);
        SetOffsetY(offsetY);
    }

    public void Set(Matrix2D matrix)
    {
        Set(matrix.GetM11(), matrix.GetM12(), matrix.GetM21(), matrix.GetM22(), matrix.GetOffsetX(), matrix.GetOffsetY());
    }

    /// <summary>
    /// Appends the given matrix, so it acts after the current transform.
    /// </summary>
    public void MultiplyBy(Matrix2D matrix)
    {
        Set(Multiply(this, matrix));
    }

    /// <summary>
    /// Prepends the given matrix, so it acts before the current transform.
    /// </summary>
    public void MultiplyOnto(Matrix2D matrix)
    {
        Set(Multiply(matrix, this));
    }

    public void Translate(double x, double y)
    {
        MultiplyBy(CreateTranslation(x, y));
    }

    public static Matrix2D CreateTranslation(double x, double y)
    {
        return new Matrix2D(1.0, 0.0, 0.0, 1.0, x, y);
    }

    public double TranslationX()
    {
        return GetOffsetX();
    }

    public double TranslationY()
    {
        return GetOffsetY();
    }

    public void Scale(double x, double y)
    {
        MultiplyBy(CreateScale(x, y));
    }

    public static Matrix2D CreateScale(double x, double y)
    {
        return new Matrix2D(x, 0.0, 0.0, y, 0.0, 0.0);
    }

    public double GetScaleX()
    {
        return GetM11();
    }

    public double GetScaleY()
    {
        return GetM22();
    }

    public void Rotate(double angle)
    {
        MultiplyBy(CreateRotation(angle));
    }

    /// <summary>
    /// Angle is in radians because Math.Cos and Math.Sin take radians. In this row-vector form x' =
    /// cos*x - sin*y and y' = sin*x + cos*y.
    /// </summary>
    public static Matrix2D CreateRotation(double angle)
    {
        return new Matrix2D(Math.Cos(angle), Math.Sin(angle), -Math.Sin(angle), Math.Cos(angle), 0.0, 0.0);
    }

    public void Skew(double angleX, double angleY)
    {
        MultiplyBy(CreateSkew(angleX, angleY));
    }

    /// <summary>
    /// tan(angleX) goes into m12, so y gains x*tan(angleX); tan(angleY) goes into m21, so x gains
    /// y*tan(angleY). Angles near ±π/2 give very large factors.
    /// </summary>
    public static Matrix2D CreateSkew(double angleX, double angleY)
    {
        return new Matrix2D(1.0, Math.Tan(angleX), Math.Tan(angleY), 1.0, 0.0, 0.0);
    }

    private double Determinant()
    {
        return GetM11() * GetM22() - GetM12() * GetM21();
    }

    /// <summary>
    /// Uses the closed-form inverse of the 2x2 part and carries the offsets through it. Example: a
    /// pure scale (2, 4) has determinant 8, so the inverse has m11 = 4/8 = 0.5 and m22 = 2/8 =
    /// 0.25.
    /// </summary>
    public Matrix2D Inverse()
    {
        double determinant = Determinant();
        // A determinant this close to zero means no usable inverse exists, so the method throws
        // instead of dividing by it.
        if (Math.Abs(determinant) < 1E-09)
        {
            throw new InvalidOperationException("Could not take the inverse of the transformation due to a low determinant");
        }

        return new Matrix2D(GetM22() / determinant, -GetM12() / determinant, -GetM21() / determinant, GetM11() / determinant, (GetM21() * GetOffsetY() - GetOffsetX() * GetM22()) / determinant, (-GetM11() * GetOffsetY() + GetOffsetX() * GetM12()) / determinant);
    }

    public void SetIdentity()
    {
        Set(1.0, 0.0, 0.0, 1.0, 0.0, 0.0);
    }

    public Vector2 Transform(Vector2 point)
    {
        return new Vector2(GetM11() * point.X + GetM21() * point.Y + GetOffsetX(), GetM12() * point.X + GetM22() * point.Y + GetOffsetY());
    }

    /// <summary>
    /// Returns a new array of the same length and leaves the input unchanged.
    /// </summary>
    public Vector2[] Transform(Vector2[] points)
    {
        Vector2[] array = new Vector2[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            array[i] = Transform(points[i]);
        }

        return array;
    }

    public static Matrix2D CreateIdentity()
    {
        Matrix2D matrix = new Matrix2D();
        matrix.SetIdentity();
        return matrix;
    }

    public static BoundingBox CreateBounds(double x, double y, double width, double height)
    {
        return new BoundingBox(new Vector2(x, y), new Vector2(x + width, y + height));
    }

    /// <summary>
    /// Transforms only the Min and Max corners and builds the new box straight from the two
    /// results.
    /// </summary>
    public static BoundingBox TransformBounds(BoundingBox bounds, Matrix2D matrix)
    {
        return new BoundingBox(matrix.Transform(bounds.Min), matrix.Transform(bounds.Max));
    }
}
