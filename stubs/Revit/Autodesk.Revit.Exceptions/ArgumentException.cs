// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.Exceptions
{
/// <summary>Thrown by the host's API when an argument is wrong (for example an unknown pane id).</summary>
public class ArgumentException : System.Exception
{
    public ArgumentException(string message)
        : base(message)
    {
    }
}
}
