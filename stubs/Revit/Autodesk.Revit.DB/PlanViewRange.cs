// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class PlanViewRange
{
    /// <summary>The plane's offset from its level; no offset is set on the stand-in's plans.</summary>
    public double GetOffset(PlanViewPlane plane) => 0d;
}
}
