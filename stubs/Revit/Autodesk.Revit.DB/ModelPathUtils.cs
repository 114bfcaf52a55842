// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public static class ModelPathUtils
{
    public static ModelPath ConvertUserVisiblePathToModelPath(string userVisiblePath) => new ModelPath(userVisiblePath);
}
}
