// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
/// <summary>A point or vector in model space (feet).</summary>
public class XYZ
{
    public static readonly XYZ Zero = new XYZ(0, 0, 0);

    public XYZ(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public double X { get; }

    public double Y { get; }

    public double Z { get; }

    public XYZ Add(XYZ other) => new XYZ(X + other.X, Y + other.Y, Z + other.Z);

    public XYZ Subtract(XYZ other) => new XYZ(X - other.X, Y - other.Y, Z - other.Z);

    public XYZ Multiply(double factor) => new XYZ(X * factor, Y * factor, Z * factor);

    public XYZ Divide(double value) => new XYZ(X / value, Y / value, Z / value);

    public double DotProduct(XYZ other) => X * other.X + Y * other.Y + Z * other.Z;

    public XYZ CrossProduct(XYZ other) => new XYZ(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);

    public double GetLength() => Math.Sqrt(DotProduct(this));

    public XYZ Normalize() => Divide(GetLength());

    public double DistanceTo(XYZ other) => Subtract(other).GetLength();

    public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);

    public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);

    public static XYZ operator -(XYZ a) => a.Multiply(-1);

    public static XYZ operator *(XYZ a, double factor) => a.Multiply(factor);

    public static XYZ operator *(double factor, XYZ a) => a.Multiply(factor);

    public static XYZ operator /(XYZ a, double value) => a.Divide(value);

    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);

    public bool IsAlmostEqualTo(XYZ source) => DistanceTo(source) < 1e-9;
}
}
