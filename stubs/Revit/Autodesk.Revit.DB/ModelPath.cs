// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>The path of a model file.</summary>
public class ModelPath
{
    internal ModelPath(string userVisiblePath)
    {
        UserVisiblePath = userVisiblePath;
    }

    internal string UserVisiblePath { get; }
}
}
