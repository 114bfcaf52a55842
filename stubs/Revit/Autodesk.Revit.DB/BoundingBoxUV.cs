// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class BoundingBoxUV
{
    public BoundingBoxUV()
    {
        Min = new UV();
        Max = new UV();
    }

    public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
    {
        Min = new UV(minU, minV);
        Max = new UV(maxU, maxV);
    }

    public UV Min { get; set; }

    public UV Max { get; set; }
}
}
