// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class ElementIdSetFilter : ElementFilter
{
    private readonly HashSet<ElementId> ids;

    public ElementIdSetFilter(ICollection<ElementId> ids)
    {
        this.ids = new HashSet<ElementId>(ids);
    }

    public override bool PassesFilter(Element element) => ids.Contains(element.Id);
}
}
