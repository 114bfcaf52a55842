// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A node that the model walk hands an export context.</summary>
public class PointNode
{
}
}
