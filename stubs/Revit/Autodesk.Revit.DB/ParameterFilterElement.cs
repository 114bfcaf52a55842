// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class ParameterFilterElement : FilterElement
{
    public ParameterFilterElement(Document document, ElementId id)
        : base(document, id)
    {
    }

    private readonly ICollection<ElementId> categories = new List<ElementId>();

    public ICollection<ElementId> GetCategories() => categories;

    /// <summary>The filter's rules; null when it has none (it takes every element of its categories).</summary>
    public ElementFilter GetElementFilter() => null;
}
}
