// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Transform
{
    public Transform(Transform source)
    {
        Origin = source.Origin;
        BasisX = source.BasisX;
        BasisY = source.BasisY;
        BasisZ = source.BasisZ;
    }

    public Transform()
    {
    }

    public static Transform Identity => new Transform { Origin = XYZ.Zero, BasisX = new XYZ(1, 0, 0), BasisY = new XYZ(0, 1, 0), BasisZ = new XYZ(0, 0, 1) };

    public XYZ Origin { get; set; } = XYZ.Zero;

    public XYZ BasisX { get; set; } = new XYZ(1, 0, 0);

    public XYZ BasisY { get; set; } = new XYZ(0, 1, 0);

    public XYZ BasisZ { get; set; } = new XYZ(0, 0, 1);

    public double Scale => BasisX.GetLength();

    public bool HasReflection => BasisX.CrossProduct(BasisY).DotProduct(BasisZ) < 0;

    public Transform ScaleBasis(double scale) => new Transform { Origin = Origin, BasisX = BasisX * scale, BasisY = BasisY * scale, BasisZ = BasisZ * scale };

    public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;

    public XYZ OfPoint(XYZ point) => Origin + OfVector(point);

    public Transform Multiply(Transform right) => new Transform { Origin = OfPoint(right.Origin), BasisX = OfVector(right.BasisX), BasisY = OfVector(right.BasisY), BasisZ = OfVector(right.BasisZ) };
}
}
