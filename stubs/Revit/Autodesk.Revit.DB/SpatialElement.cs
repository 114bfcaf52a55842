// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
public class SpatialElement : Element
{
    public SpatialElement(Document document, ElementId id)
        : base(document, id)
    {
    }

    /// <summary>The floor area (square feet).</summary>
    public double Area { get; }

    public Level Level { get; set; }

    /// <summary>The boundary loops, each a list of segments.</summary>
    public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) => Boundary;

    internal IList<IList<BoundarySegment>> Boundary { get; } = new List<IList<BoundarySegment>>();

    /// <summary>The solid its boundaries enclose; none for the stand-in's rooms, whose boundaries the model file does not give.</summary>
    internal Solid BoundedSolid { get; }
}
}
