// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A named or in-session set of views to print.</summary>
public interface IViewSheetSet
{
    ViewSet Views { get; set; }
}
}
