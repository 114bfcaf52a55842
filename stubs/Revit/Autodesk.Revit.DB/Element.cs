// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
/// <summary>An element of a model: its id, category and name.</summary>
public class Element : IDisposable
{
    public Element(Document document, ElementId id)
    {
        Document = document;
        Id = id;
    }

    public Document Document { get; }

    public ElementId Id { get; }

    public Category Category { get; set; }

    public virtual string Name { get; set; }

    public bool IsHidden(View view) => false;

    public GeometryElement get_Geometry(Options options) => null;

    public void Dispose()
    {
    }
}
}
