// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>How geometry is extracted from elements.</summary>
public class Options
{
    public View View { get; set; }

    public bool ComputeReferences { get; set; }

    public bool IncludeNonVisibleObjects { get; set; }
}
}
