// Stand-in for the IFC exporter's utility library: only the members that the add-in calls.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Revit.IFC.Export.Utility
{
public static class GeometryUtil
{
    /// <summary>The solids and meshes of the geometry (those of its instances included), placed by the transform.</summary>
    public static SolidMeshGeometryInfo GetSplitSolidMeshGeometry(GeometryElement geomElemToUse, Transform trf)
    {
        SolidMeshGeometryInfo info = new SolidMeshGeometryInfo();
        Collect(geomElemToUse.GetTransformed(trf), info);
        return info;
    }

    private static void Collect(IEnumerable<GeometryObject> geometry, SolidMeshGeometryInfo info)
    {
        foreach (GeometryObject item in geometry)
        {
            if (item is Solid solid) info.Solids.Add(solid);
            else if (item is GeometryInstance instance) Collect(instance.GetInstanceGeometry(Transform.Identity), info);
        }
    }
}
}
