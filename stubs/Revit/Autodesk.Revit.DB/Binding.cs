// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>How a parameter definition is bound to a model.</summary>
public abstract class Binding : APIObject
{
}
}
