// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum TemporaryViewMode
{
    RevealHiddenElements = 1,
    TemporaryHideIsolate = 2,
    WorksharingDisplay = 3,
    RevealConstraints = 4,
    TemporaryViewProperties = 5
}
}
