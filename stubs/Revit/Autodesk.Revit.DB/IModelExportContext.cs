// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>An export context that in Revit also receives the model's curves, lines, points and texts; the stand-in's walk hands it none.</summary>
public interface IModelExportContext : IExportContext
{
}
}
