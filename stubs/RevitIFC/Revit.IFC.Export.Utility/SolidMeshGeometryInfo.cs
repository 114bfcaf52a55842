// Stand-in for the IFC exporter's utility library: only the members that the add-in calls.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Revit.IFC.Export.Utility
{
public class SolidMeshGeometryInfo
{
    internal List<Solid> Solids { get; } = new List<Solid>();

    public IList<Solid> GetSolids() => Solids;
}
}
