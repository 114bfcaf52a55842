// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.Exceptions
{
public class InternalException : System.Exception
{
}
}
