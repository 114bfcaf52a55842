// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A point or vector in a plane's parameter space.</summary>
public class UV
{
    public UV()
        : this(0, 0)
    {
    }

    public UV(double u, double v)
    {
        U = u;
        V = v;
    }

    public double U { get; }

    public double V { get; }

    public UV Add(UV other) => new UV(U + other.U, V + other.V);

    public UV Subtract(UV other) => new UV(U - other.U, V - other.V);

    public UV Multiply(double factor) => new UV(U * factor, V * factor);

    public static UV operator +(UV a, UV b) => a.Add(b);

    public static UV operator *(UV a, double factor) => a.Multiply(factor);

    public static UV operator -(UV a, UV b) => a.Subtract(b);

    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1})", U, V);

    public double this[int index] => index == 0 ? U : V;
}
}
