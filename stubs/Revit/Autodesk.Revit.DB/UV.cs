// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class UV
{
    public UV(double u, double v)
    {
        U = u;
        V = v;
    }

    public double U { get; }

    public double V { get; }

    public double this[int index] => index == 0 ? U : V;

    public UV Multiply(double value) => new UV(U * value, V * value);
}
}
