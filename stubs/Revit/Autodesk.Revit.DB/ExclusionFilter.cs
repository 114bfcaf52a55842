// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class ExclusionFilter : ElementFilter
{
    private readonly HashSet<ElementId> excluded;

    public ExclusionFilter(ICollection<ElementId> idsToExclude)
    {
        excluded = new HashSet<ElementId>(idsToExclude);
    }

    public override bool PassesFilter(Element element) => !excluded.Contains(element.Id);
}
}
