// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>A sheet: a view that other views are placed on.</summary>
public class ViewSheet : View
{
    private readonly HashSet<ElementId> placedViews = new HashSet<ElementId>();

    public ViewSheet(Document document, ElementId id, string name)
        : base(document, id, name, ViewType.DrawingSheet)
    {
    }

    public ISet<ElementId> GetAllPlacedViews() => placedViews;
}
}
