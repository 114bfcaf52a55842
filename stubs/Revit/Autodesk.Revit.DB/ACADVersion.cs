// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum ACADVersion
{
    R2007,
    R2018
}
}
