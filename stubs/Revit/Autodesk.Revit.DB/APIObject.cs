// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>The base of the API's objects.</summary>
public class APIObject
{
    public bool IsReadOnly { get; }
}
}
