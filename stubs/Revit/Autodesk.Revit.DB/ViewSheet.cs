// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;
using System.Linq;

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

    public string SheetNumber { get; set; }

    /// <summary>The viewports on the sheet: the stand-in's viewport elements that show one of its placed views.</summary>
    public ICollection<ElementId> GetAllViewports() => Document.GetElements().OfType<Viewport>().Where(viewport => placedViews.Contains(viewport.ViewId)).Select(viewport => viewport.Id).ToList();
}
}
