// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class PlanViewRange
{
    private readonly Dictionary<PlanViewPlane, double> offsets = new Dictionary<PlanViewPlane, double>();

    public double GetOffset(PlanViewPlane plane) => offsets.TryGetValue(plane, out double offset) ? offset : 0d;

    public void SetOffset(PlanViewPlane plane, double offset)
    {
        offsets[plane] = offset;
    }
}
}
