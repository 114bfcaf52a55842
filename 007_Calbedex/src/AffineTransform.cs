using System;

/// <summary>
/// A simple 2D matrix implementation.
/// </summary>
internal sealed class AffineTransform
{
    /// <summary>
    /// Stored in row-vector form: a point (x, y) maps to (x*M11 + y*M21 + OffsetX, x*M12 + y*M22 +
    /// OffsetY), so the offsets sit in the third row.
    /// </summary>
    private double m11;
    private double m12;
    private double m21;
    private double m22;
    private double offsetX;
    private double offsetY;

    /// <summary>
    /// The default constructor returns the identity (unit) matrix.
    /// </summary>
    public AffineTransform()
    {
        SetM11(1.0);
        SetM12(0.0);
        SetM21(0.0);
        SetM22(1.0);
        SetOffsetX(0.0);
        SetOffsetY(0.0);
    }

    /// <summary>
    /// Constructor takes a 6-element array in the form [M11 M12 M21 M22 OffsetX OffsetY]
    /// </summary>
    public AffineTransform(double[] matrix)
    {
        // Only the first six elements are read; a shorter array throws IndexOutOfRangeException
        // and a null array throws NullReferenceException.
        SetM11(matrix[0]);
        SetM12(matrix[1]);
        SetM21(matrix[2]);
        SetM22(matrix[3]);
        SetOffsetX(matrix[4]);
        SetOffsetY(matrix[5]);
    }

    /// <summary>
    /// Constructor takes each numerical value as a separate argument.
    /// </summary>
    public AffineTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        SetM11(m11);
        SetM12(m12);
        SetM21(m21);
        SetM22(m22);
        SetOffsetX(offsetX);
        SetOffsetY(offsetY);
    }

    /// <summary>
    /// M11
    /// </summary>
    public double GetM11()
    {
        return m11;
    }

    /// <summary>
    /// Set method for M11.
    /// </summary>
    private void SetM11(double m11)
    {
        this.m11 = m11;
    }

    /// <summary>
    /// M12
    /// </summary>
    public double GetM12()
    {
        return m12;
    }

    /// <summary>
    /// Set method for M12.
    /// </summary>
    private void SetM12(double m12)
    {
        this.m12 = m12;
    }

    /// <summary>
    /// M21
    /// </summary>
    public double GetM21()
    {
        return m21;
    }

    /// <summary>
    /// Set method for M21.
    /// </summary>
    private void SetM21(double m21)
    {
        this.m21 = m21;
    }

    /// <summary>
    /// M22
    /// </summary>
    public double GetM22()
    {
        return m22;
    }

    /// <summary>
    /// Set method for M22.
    /// </summary>
    private void SetM22(double m22)
    {
        this.m22 = m22;
    }

    /// <summary>
    /// OffsetX
    /// </summary>
    public double GetOffsetX()
    {
        return offsetX;
    }

    /// <summary>
    /// Set method for OffsetX.
    /// </summary>
    private void SetOffsetX(double offsetX)
    {
        this.offsetX = offsetX;
    }

    /// <summary>
    /// OffsetY
    /// </summary>
    public double GetOffsetY()
    {
        return offsetY;
    }

    /// <summary>
    /// Set method for OffsetY.
    /// </summary>
    private void SetOffsetY(double offsetY)
    {
        this.offsetY = offsetY;
    }

    /// <summary>
    /// Matrix multiplication: Result = lhs * rhs.
    /// </summary>
    private static AffineTransform Multiply(AffineTransform lhs, AffineTransform rhs)
    {
        // Row-vector product, so lhs is applied to a point first and rhs second. For example,
        // translation (5, 0) times scale (2, 2) sends (1, 0) to (12, 0), while the reverse order
        // gives (7, 0).
        return new AffineTransform(
            lhs.GetM11() * rhs.GetM11() + lhs.GetM12() * rhs.GetM21(),
            lhs.GetM11() * rhs.GetM12() + lhs.GetM12() * rhs.GetM22(),
            lhs.GetM21() * rhs.GetM11() + lhs.GetM22() * rhs.GetM21(),
            lhs.GetM21() * rhs.GetM12() + lhs.GetM22() * rhs.GetM22(),
            lhs.GetOffsetX() * rhs.GetM11() + lhs.GetOffsetY() * rhs.GetM21() + rhs.GetOffsetX(),
            lhs.GetOffsetX() * rhs.GetM12() + lhs.GetOffsetY() * rhs.GetM22() + rhs.GetOffsetY());
    }

    /// <summary>
    /// Set the value of each matrix element.
    /// </summary>
    public void SetComponents(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
    {
        SetM11(m11);
        SetM12(m12);
        SetM21(m21);
        SetM22(m22);
        SetOffsetX(offsetX);
        SetOffsetY(offsetY);
    }

    /// <summary>
    /// Set the value of each matrix element.
    /// </summary>
    public void SetComponents(AffineTransform matrix)
    {
        SetComponents(matrix.GetM11(), matrix.GetM12(), matrix.GetM21(), matrix.GetM22(), matrix.GetOffsetX(), matrix.GetOffsetY());
    }

    /// <summary>
    /// Update this matrix by appending the new matrix.
    /// </summary>
    public void MultiplyInPlace(AffineTransform matrix)
    {
        // The product is built as a new matrix and then copied back, so the operands are never
        // read after this matrix has been partly overwritten.
        SetComponents(Multiply(this, matrix));
    }

    /// <summary>
    /// Modify this matrix by prepending the new matrix.
    /// </summary>
    public void MultiplyInPlaceReversed(AffineTransform matrix)
    {
        // Prepending means the given matrix acts on points before this one does.
        SetComponents(Multiply(matrix, this));
    }

    /// <summary>
    /// Append translation by given offsets
    /// </summary>
    public void TranslateInPlace(double offsetX, double offsetY)
    {
        // Appended, so the translation is applied after any scale or rotation already held, and
        // those do not scale the offset.
        MultiplyInPlace(CreateTranslation(offsetX, offsetY));
    }

    /// <summary>
    /// Create a translation matrix.
    /// </summary>
    public static AffineTransform CreateTranslation(double offsetX, double offsetY)
    {
        return new AffineTransform(1.0, 0.0, 0.0, 1.0, offsetX, offsetY);
    }

    /// <summary>
    /// The matrix's horizontal translation.
    /// </summary>
    public double GetTranslationX()
    {
        return GetOffsetX();
    }

    /// <summary>
    /// The matrix's vertical translation.
    /// </summary>
    public double GetTranslationY()
    {
        return GetOffsetY();
    }

    /// <summary>
    /// Append scale by given scale ratios
    /// </summary>
    public void ScaleInPlace(double scaleX, double scaleY)
    {
        MultiplyInPlace(CreateScale(scaleX, scaleY));
    }

    /// <summary>
    /// Create a scale matrix.
    /// </summary>
    public static AffineTransform CreateScale(double scaleX, double scaleY)
    {
        return new AffineTransform(scaleX, 0.0, 0.0, scaleY, 0.0, 0.0);
    }

    /// <summary>
    /// The matrix's horizontal scale factor.
    /// </summary>
    public double GetScaleX()
    {
        // This is the raw diagonal entry, so it equals the scale factor only when the matrix holds
        // no rotation or skew. After a 90 degree rotation it reads 0.
        return GetM11();
    }

    /// <summary>
    /// The matrix's vertical scale factor.
    /// </summary>
    public double GetScaleY()
    {
        return GetM22();
    }

    /// <summary>
    /// Append rotation by radian angle.
    /// </summary>
    public void RotateInPlace(double radianAngle)
    {
        MultiplyInPlace(CreateRotation(radianAngle));
    }

    /// <summary>
    /// Create a rotation matrix from a radian angle.
    /// </summary>
    public static AffineTransform CreateRotation(double radianAngle)
    {
        // With row vectors, a positive angle turns +X toward +Y. For example, pi/2 maps (1, 0) to
        // (0, 1).
        return new AffineTransform(Math.Cos(radianAngle), Math.Sin(radianAngle), -Math.Sin(radianAngle), Math.Cos(radianAngle), 0.0, 0.0);
    }

    /// <summary>
    /// Append skew by X and Y radian angles.
    /// </summary>
    public void SkewInPlace(double aX, double aY)
    {
        MultiplyInPlace(CreateSkew(aX, aY));
    }

    /// <summary>
    /// Create a skew matrix from a pair of radian angles.
    /// </summary>
    public static AffineTransform CreateSkew(double aX, double aY)
    {
        // tan grows without bound near pi/2, so angles close to it give huge or non-finite
        // entries.
        return new AffineTransform(1.0, Math.Tan(aX), Math.Tan(aY), 1.0, 0.0, 0.0);
    }

    /// <summary>
    /// Calculates the determinant for the current matrix.
    /// </summary>
    private double GetDeterminant()
    {
        return GetM11() * GetM22() - GetM12() * GetM21();
    }

    /// <summary>
    /// Returns the inverse matrix based on this matrix.
    /// </summary>
    public AffineTransform Invert()
    {
        // Only the 2x2 linear part decides invertibility, because the offsets never make a matrix
        // singular.
        double determinant = GetDeterminant();
        // Near-singular matrices are rejected by an absolute threshold, so a uniform scale below
        // about 3.2e-5 counts as singular even though it is invertible.
        if (Math.Abs(determinant) < 1E-09)
        {
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372473055));
        }
        // The offsets are the original offset pushed through the inverted linear part and negated.
        // For example, translation (3, 4) inverts to (-3, -4).
        return new AffineTransform(GetM22() / determinant, -GetM12() / determinant, -GetM21() / determinant, GetM11() / determinant, (GetM21() * GetOffsetY() - GetOffsetX() * GetM22()) / determinant, (-GetM11() * GetOffsetY() + GetOffsetX() * GetM12()) / determinant);
    }

    /// <summary>
    /// Update this matrix to the identity (unit) matrix.
    /// </summary>
    public void ResetToIdentity()
    {
        SetComponents(1.0, 0.0, 0.0, 1.0, 0.0, 0.0);
    }

    /// <summary>
    /// Returns the point obtained by transforming the specified point using this matrix
    /// </summary>
    public Vector2 TransformPoint(Vector2 point)
    {
        // Uses the same row-vector layout as Multiply, so TransformPoint(a*b, p) equals b applied
        // to a applied to p.
        return new Vector2(GetM11() * point.X + GetM21() * point.Y + GetOffsetX(), GetM12() * point.X + GetM22() * point.Y + GetOffsetY());
    }

    /// <summary>
    /// Returns the points obtained by transforming the specified points using this matrix
    /// </summary>
    public Vector2[] TransformPoints(Vector2[] points)
    {
        // A new array is returned and the input is left unchanged. An empty input gives an empty
        // array.
        Vector2[] array = new Vector2[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            array[i] = TransformPoint(points[i]);
        }
        return array;
    }

    /// <summary>
    /// Creates new identity matrix.
    /// </summary>
    public static AffineTransform CreateIdentity()
    {
        AffineTransform matrix = new AffineTransform();
        // The parameterless constructor already yields identity, so this reset does not change the
        // result.
        matrix.ResetToIdentity();
        return matrix;
    }

    /// <summary>
    /// Create a bounding box from its minimum corner and its width and height.
    /// </summary>
    public static BoundingBox2 CreateBoundingBox(double minX, double minY, double width, double height)
    {
        // Negative width or height gives a max corner below the min corner, and no normalizing is
        // done.
        return new BoundingBox2(new Vector2(minX, minY), new Vector2(minX + width, minY + height));
    }

    /// <summary>
    /// Transform the provided bounding box based on this matrix.  
    /// For our use case we simply transform the min and max points of the bounding box.
    /// </summary>
    public static BoundingBox2 TransformBoundingBox(BoundingBox2 box, AffineTransform trf)
    {
        // Only two corners are mapped, so under rotation or mirroring the result is not the true
        // bounds and its min and max can swap.
        return new BoundingBox2(trf.TransformPoint(box.lww), trf.TransformPoint(box.lwx));
    }
}
