// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>Binds a parameter definition to the elements of a set of categories.</summary>
public abstract class ElementBinding : Binding
{
}
}
