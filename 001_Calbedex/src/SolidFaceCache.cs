using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Per element id, holds cylinder descriptions or null; a null entry marks the id failed so later
/// solids for it are ignored.
/// </summary>
public sealed class SolidFaceCache
{
    private XYZ m_SurfaceOffset;
    public int FailureCount = 0;
    private Dictionary<long, List<string>> m_Cache = new Dictionary<long, List<string>>();

    public SolidFaceCache(XYZ surfaceOffset)
    {
        // A null offset is treated as no shift.
        this.m_SurfaceOffset = surfaceOffset == null ? XYZ.Zero : surfaceOffset;
    }

    public void CacheSolid(
        long id,
        Solid solid,
        Transform transform)
    {
        try
        {
            // A failed id stays failed; a present list gets the new solid's pieces appended.
            if (m_Cache.TryGetValue(id, out List<string> result) && result == null)
                return;
            List<string> strList = this.ExtractSolid(solid, transform);
            if (strList == null)
            {
                this.MarkFailed(id);
                return;
            }
            if (result != null)
            {
                result.AddRange(strList);
                return;
            }
            m_Cache.Add(id, strList);
        }
        catch
        {
            // Any exception, including one from Revit geometry, counts as a failure and poisons
            // the id.
            ++this.FailureCount;
            this.MarkFailed(id);
        }
    }

    public void MarkFailed(long id)
    {
        this.m_Cache[id] = null;
    }

    public string GetSignature(long id)
    {
        if (this.m_Cache.TryGetValue(id, out List<string> strList) && strList != null)
            return string.Join(StringResolver.Resolve(539573034), strList);
        return null;
    }

    private List<string> ExtractSolid(Solid solid, Transform transform)
    {
        // The stricter seven-face test runs first; the looser plane-and-cylinder test is the
        // fallback.
        return this.ExtractCylinder(solid, transform) ?? this.ExtractCone(solid, transform);
    }

    private List<string> ExtractCylinder(Solid solid, Transform transform)
    {
        // Expected shape: four cylindrical half faces plus three planes; the half faces share
        // origins in pairs, which the dedupe below reduces to two.
        if (solid.Faces.Size != 7)
            return null;
        List<CylindricalFace> list1 = solid.Faces.OfType<CylindricalFace>().ToList<CylindricalFace>();
        List<PlanarFace> list2 = solid.Faces.OfType<PlanarFace>().ToList<PlanarFace>();
        if (list1.Count != 4 || list2.Count != 3)
            return null;
        List<CylindricalFace> second = new List<CylindricalFace>();
        foreach (var face in list1)
        {
            if (!second.Any<CylindricalFace>(f => f.Origin.IsAlmostEqualTo(face.Origin)))
                second.Add(face);
        }
        if (second.Count != 2)
            return null;
        return second.Select<CylindricalFace, string>(f => this.ExtractFace(f, transform)).ToList<string>();
    }

    private string ExtractFace(CylindricalFace face, Transform transform)
    {
        BoundingBoxUV boundingBox = face.GetBoundingBox();
        // Index 1 is the V parameter, the distance along the axis, so origin plus axis times V
        // gives the two axis end points.
        double vMin = boundingBox.Min[1];
        double vMax = boundingBox.Max[1];
        XYZ start = GeometryConversion.ConvertFeetToMetres(transform.OfPoint(face.Origin + face.Axis * vMin));
        XYZ end = GeometryConversion.ConvertFeetToMetres(transform.OfPoint(face.Origin + face.Axis * vMax));
        double radius = GeometryConversion.ConvertFeetToMetres(transform.OfVector(face.get_Radius(0)).GetLength());
        // Axes are rotated so that Y, Z, X becomes X, Y, Z before the offset is added; 1, 2, 3
        // becomes 2, 3, 1 plus offset.
        XYZ shiftedStart = new XYZ(start.Y, start.Z, start.X) + this.m_SurfaceOffset;
        XYZ shiftedEnd = new XYZ(end.Y, end.Z, end.X) + this.m_SurfaceOffset;
        // Seven invariant-culture numbers: start XYZ, end XYZ, radius, all in metres after
        // conversion.
        return string.Join(StringResolver.Resolve(539593378), new string[7]
        {
            shiftedStart.X.ToString(CultureInfo.InvariantCulture),
            shiftedStart.Y.ToString(CultureInfo.InvariantCulture),
            shiftedStart.Z.ToString(CultureInfo.InvariantCulture),
            shiftedEnd.X.ToString(CultureInfo.InvariantCulture),
            shiftedEnd.Y.ToString(CultureInfo.InvariantCulture),
            shiftedEnd.Z.ToString(CultureInfo.InvariantCulture),
            radius.ToString(CultureInfo.InvariantCulture)
        });
    }

    private List<string> ExtractCone(Solid solid, Transform transform)
    {
        List<XYZ> xyzList = new List<XYZ>();
        List<double> cylinderRadius = new List<double>();
        List<CylindricalFace> cylFaces = new List<CylindricalFace>();
        try
        {
            // Any face other than a plane or cylinder rejects the solid.
            foreach (Face face in solid.Faces)
            {
                if (face is PlanarFace)
                {
                    PlanarFace planarFace = face as PlanarFace;
                    xyzList.Add(GeometryConversion.ConvertFeetToMetres(transform.OfPoint(planarFace.Origin)));
                }
                else if (face is CylindricalFace)
                {
                    CylindricalFace cylindricalFace = face as CylindricalFace;
                    cylFaces.Add(cylindricalFace);
                    cylinderRadius.Add(GeometryConversion.ConvertFeetToMetres(transform.OfVector(cylindricalFace.get_Radius(0))).GetLength());
                }
                else
                    return null;
            }
        }
        catch (Exception)
        {
            return null;
        }
        // Exactly two caps with distinct origins, compared by reference through the XYZ type's
        // equality operator.
        if (xyzList.Count != 2 || xyzList[0] == xyzList[1])
            return null;
        double delta = 1E-05;
        // All radii must match the first within 1E-05 metres; a solid with no cylinders is
        // rejected.
        if (cylinderRadius.Count == 0 || !cylinderRadius.Aggregate(true, (acc, radius) => acc && Math.Abs(cylinderRadius[0] - radius) < delta))
            return null;
        List<CylindricalFace> second = new List<CylindricalFace>();
        foreach (var face in cylFaces)
        {
            if (!second.Any<CylindricalFace>(f => f.Origin.IsAlmostEqualTo(face.Origin)))
                second.Add(face);
        }
        return second.Select<CylindricalFace, string>(f => this.ExtractFace(f, transform)).ToList<string>();
    }
}
