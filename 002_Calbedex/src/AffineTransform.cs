/*
 * Holds a mutable 2D affine transform as a 2x2 linear part plus an offset, using the row-vector
 * convention: a point (x, y) maps to (x*M11 + y*M21 + OffsetX, x*M12 + y*M22 + OffsetY). All
 * composition goes through Multiply. Concatenate applies the argument after the current transform,
 * and Prepend applies it before. Translate, Scale, Rotate and Skew each build a fresh matrix and
 * concatenate it, changing this instance in place. Invert instead returns a new object. The line
 * helpers map both stored points of a BoundingBox3.
 */
using System;

sealed class AffineTransform {
    private double m11;
    private double m12;
    private double m21;
    private double m22;
    private double offsetX;
    private double offsetY;
    /// <summary>
    /// Starts as the identity, so a new instance leaves points unchanged.
    /// </summary>
    public AffineTransform() {
        this.SetM11(1.0);
        this.SetM12(0.0);
        this.SetM21(0.0);
        this.SetM22(1.0);
        this.SetOffsetX(0.0);
        this.SetOffsetY(0.0);
    }

    /// <summary>
    /// Reads six values in the order M11, M12, M21, M22, OffsetX, OffsetY, and indexes out of range
    /// if the array has fewer than six.
    /// </summary>
    public AffineTransform(double[] a)
    {
        SetM11(a[0]);
        SetM12(a[1]);
        SetM21(a[2]);
        SetM22(a[3]);
        SetOffsetX(a[4]);
        SetOffsetY(a[5]);
    }

    public AffineTransform(double a, double b, double c, double d, double e, double f)
    {
        SetM11(a);
        SetM12(b);
        SetM21(c);
        SetM22(d);
        SetOffsetX(e);
        SetOffsetY(f);
    }

    public double M11() { return m11; }
    private void SetM11(double a) { m11 = a; }
    public double M12() { return m12; }
    private void SetM12(double a) { m12 = a; }
    public double M21() { return m21; }
    private void SetM21(double a) { m21 = a; }
    public double M22() { return m22; }
    private void SetM22(double a) { m22 = a; }
    public double OffsetX() { return offsetX; }
    private void SetOffsetX(double a) { offsetX = a; }
    public double OffsetY() { return offsetY; }
    private void SetOffsetY(double a) { offsetY = a; }
    /// <summary>
    /// Returns the transform that applies a first and then b. For example, with a as a translation
    /// by (1, 0) and b as a scale by (2, 3), the offsets come out as (2, 0), so (0, 0) maps to (2,
    /// 0).
    /// </summary>
    private static AffineTransform Multiply(AffineTransform a, AffineTransform b)
    {
        return new
            AffineTransform(a.M11() * b.M11() + a.M12() * b.M21(),
                    a.M11() * b.M12() + a.M12() * b.M22(),
                    a.M21() * b.M11() + a.M22() * b.M21(),
                    a.M21() * b.M12() + a.M22() * b.M22(),
                    a.OffsetX() * b.M11() + a.OffsetY() * b.M21() + b.OffsetX(),
                    a.OffsetX() * b.M12() + a.OffsetY() * b.M22() + b.OffsetY());
    }

    public void SetValues(double a, double b, double c, double d, double e, double f)
    {
        this.SetM11(a);
        this.SetM12(b);
        this.SetM21(c);
        this.SetM22(d);
        this.SetOffsetX(e);
        this.SetOffsetY(f);
    }


    public void SetValues(AffineTransform a) { SetValues(a.M11(), a.M12(), a.M21(), a.M22(), a.OffsetX(), a.OffsetY()); }
    /// <summary>
    /// The product is built into a new object before any field is overwritten, so passing this
    /// instance as the argument still gives a correct square.
    /// </summary>
    public void Concatenate(AffineTransform a) { SetValues(Multiply(this, a)); }
    public void Prepend(AffineTransform a) { SetValues(Multiply(a, this)); }

    /// <summary>
    /// The translation comes after the current transform, so the existing scale or rotation does
    /// not scale it.
    /// </summary>
    public void Translate(double a, double b) { Concatenate(CreateTranslation(a, b)); }
    public static AffineTransform CreateTranslation(double a, double b)
    {
        return
            new
                AffineTransform(1.0, 0.0, 0.0, 1.0,
                    a, b);
    }

    public double TranslationX() { return OffsetX(); }
    public double TranslationY() { return OffsetY(); }
    public void Scale(double a, double b) { Concatenate(CreateScale(a, b)); }
    public static AffineTransform CreateScale(double a, double b)
    {
        return
            new
                AffineTransform(a, 0.0, 0.0,
                    b, 0.0, 0.0);
    }
    /// <summary>
    /// These return the raw diagonal entries, not a scale factor; after Rotate(π/2) alone M11 is
    /// cos(π/2), which is about 0.
    /// </summary>
    public double ScaleX() { return M11(); }
    public double ScaleY() { return M22(); }
    public void Rotate(double theta) { Concatenate(CreateRotation(theta)); }

    /// <summary>
    /// Theta is in radians. Under the row-vector convention (1, 0) maps to (cos θ, sin θ).
    /// </summary>
    public static AffineTransform CreateRotation(double theta)
    {
        return
            new
                AffineTransform(
                    System.Math.Cos(theta), System.Math.Sin(theta),
                    -System.Math.Sin(theta), System.Math.Cos(theta),
                    0.0, 0.0);
    }
    public void Skew(double a, double b) { Concatenate(CreateSkew(a, b)); }
    /// <summary>
    /// Angles are in radians. tan(b) in M21 adds y*tan(b) to x, and tan(a) in M12 adds x*tan(a) to
    /// y.
    /// </summary>
    public static AffineTransform CreateSkew(double a, double b)
    {
        return
            new
                AffineTransform(1.0, System.Math.Tan(a), System.Math.Tan(b), 1.0,
                    0.0, 0.0);
    }

    /// <summary>
    /// Only the linear part decides invertibility; offsets do not enter.
    /// </summary>
    private double Determinant() { return this.M11() * this.M22() - this.M12() * this.M21(); }

    public
        AffineTransform Invert() // Inverse
        {
            double det = Determinant();
            // The tolerance is absolute, so a uniform scale of 1e-5 (det 1e-10) is rejected here.
            if (System.Math.Abs(det) < 1e-9) { throw new InvalidOperationException(StringResolver.ResolveString(-1736914216)); }

            // The linear part is the adjugate over det, and the new offset is the old offset
            // negated and pushed through that inverse; a pure translation by (3, 4) gives offsets
            // (-3, -4).
            return new AffineTransform(M22() / (det), -M12() / (det), -M21() / (det),
                    M11() / (det), (M21() * OffsetY() - OffsetX() * M22()) / (det), (-M11() * OffsetY() + OffsetX() * M12()) / (det));
        }

    public
        void SetIdentity() // identity
        {
            SetValues(
            1.0, 0.0, 0.0, 1.0, 0.0, 0.0);
        }

    public Point2D2 TransformPoint(Point2D2 a)
    {
        return new Point2D2(M11() * a.X + M21() * a.Y + OffsetX(),
                M12() * a.X + M22() * a.Y + OffsetY());
    }

    public Point2D2[] TransformPoints(Point2D2[] a)
    {
        // Returns a new array of the same length and leaves the input untouched; an empty input
        // gives an empty array.
        Point2D2[] r = new Point2D2[a.Length];
        for (int i = 0; i < a.Length; ++i)
        {
            r[i] = this.TransformPoint(a[i]);
        }

        return r;
    }

    public
        static AffineTransform CreateIdentity() // New identity
        {
            AffineTransform r = new AffineTransform();
            r.SetIdentity();
            return r;
        }

    public static
        BoundingBox3 CreateLine(double X, double Y, double width, double height)
    {
        return new BoundingBox3(new Point2D2(X, Y), new Point2D2(X + width, Y + height));
    }

    public
        static BoundingBox3 TransformLine(BoundingBox3 B, AffineTransform T)
        {
            // Only the two stored points are mapped. After a rotation they need not be the extreme
            // corners of the transformed rectangle.
            return new BoundingBox3(T.TransformPoint(B.dxv), T.TransformPoint(B.dxw));
        }
}
