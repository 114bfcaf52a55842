// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.ApplicationServices
{
public enum ProductType
{
    Unknown,
    Revit,
    MEP,
    Structure,
    Architecture,
    LT
}
}
