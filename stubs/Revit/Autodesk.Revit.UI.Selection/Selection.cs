// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
/// <summary>The elements the user has selected in the active document.</summary>
public class Selection
{
    private List<ElementId> ids = new List<ElementId>();

    public ICollection<ElementId> GetElementIds() => new List<ElementId>(ids);

    public void SetElementIds(ICollection<ElementId> elementIds)
    {
        ids = new List<ElementId>(elementIds);
    }
}
}
