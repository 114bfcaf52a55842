/*
 * Captures scale level, two vector points and an offset from either a RangeXmlWriter or an
 * ElementPlacement. IsPlanar is set when the source's exact runtime type is CurvedElement or
 * ProjectedCurve.
 */
using Autodesk.Revit.DB;

public sealed class ElementSnapshot
{
    public int Level;

    public Vector32 StartPoint;

    public Vector32 EndPoint;

    public double Offset;

    public bool IsPlanar;

    public ElementSnapshot(RangeXmlWriter writer, double offset)
    {
        Level = writer.Scale;
        StartPoint = new Vector32(writer.BasisX.X, writer.BasisX.Y, writer.BasisX.Z);
        EndPoint = new Vector32(writer.BasisY.X, writer.BasisY.Y, writer.BasisY.Z);
        Offset = offset;
        // This is an exact type comparison, so a subclass of CurvedElement leaves IsPlanar false.
        IsPlanar = writer.GetType() == typeof(CurvedElement);
    }

    public ElementSnapshot(ElementPlacement placement, double offset)
    {
        Level = placement.Scale;
        StartPoint = placement.Dimensions;
        EndPoint = placement.Resolution;
        Offset = offset;
        IsPlanar = placement.GetType() == typeof(ProjectedCurve);
    }
}
