// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class ParameterFilterElement : FilterElement
{
    private readonly ICollection<ElementId> categories;
    private readonly ElementFilter elementFilter;

    public ParameterFilterElement(Document document, ElementId id, ICollection<ElementId> categories, ElementFilter elementFilter)
        : base(document, id)
    {
        this.categories = categories;
        this.elementFilter = elementFilter;
    }

    public ICollection<ElementId> GetCategories() => categories;

    /// <summary>The filter's rules; null when it has none (it takes every element of its categories).</summary>
    public ElementFilter GetElementFilter() => elementFilter;
}
}
