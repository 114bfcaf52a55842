// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
/// <summary>The elements of a document (or of one of its views) that pass the filters applied so far.</summary>
public class FilteredElementCollector : IEnumerable<Element>, IDisposable
{
    private IEnumerable<Element> elements;

    public FilteredElementCollector(Document document)
    {
        elements = document.GetElements();
    }

    public FilteredElementCollector(Document document, ElementId viewId)
        : this(document)
    {
    }

    public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));

    public FilteredElementCollector OfCategory(BuiltInCategory category)
    {
        elements = elements.Where(element => element.Category != null && element.Category.Id.Value == (long)category).ToList();
        return this;
    }

    public FilteredElementCollector WhereElementIsNotElementType()
    {
        elements = elements.Where(element => !(element is ElementType)).ToList();
        return this;
    }

    public FilteredElementCollector WhereElementIsElementType()
    {
        elements = elements.Where(element => element is ElementType).ToList();
        return this;
    }

    public FilteredElementCollector UnionWith(FilteredElementCollector other)
    {
        elements = elements.Union(other.elements).ToList();
        return this;
    }

    public FilteredElementCollector WhereElementIsViewIndependent() => this;

    public FilteredElementCollector WherePasses(ElementFilter filter)
    {
        elements = elements.Where(filter.PassesFilter).ToList();
        return this;
    }

    public IList<Element> ToElements() => elements.ToList();

    public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Dispose()
    {
    }
}
}
