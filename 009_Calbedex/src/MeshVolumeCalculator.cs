/*
 * Computes the volume enclosed by a triangle mesh whose vertices are the outlines joined end to
 * end and whose triangles are index triples from PathOrdering.ComputeOrder. ComputeVolume adds one
 * signed tetrahedron volume per triangle, each measured from the first vertex, and returns the
 * absolute total, so the overall winding direction of the triangles does not change the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Computes the enclosed volume of a triangulated mesh.
/// </summary>
internal sealed class MeshVolumeCalculator
{
    public List<int> triangleIndices = new List<int>();
    public List<Vector32> vertices = new List<Vector32>();

    public MeshVolumeCalculator()
    {
    }

    public static MeshVolumeCalculator Create(List<List<Vector32>> outlines, CompareKind compareKind, RouteGoal routeGoal)
    {
        return Build(outlines, compareKind, routeGoal);
    }

    private static MeshVolumeCalculator Build(List<List<Vector32>> outlines, CompareKind compareKind, RouteGoal routeGoal)
    {
        // These indices are used as positions in the flattened list built below, so each must lie
        // within the combined point count of all outlines.
        List<int> indices = PathOrdering.ComputeOrder(outlines, compareKind, routeGoal).ToList();
        List<Vector32> flattened = outlines.SelectMany(outline => outline).ToList();

        MeshVolumeCalculator calculator = new MeshVolumeCalculator();
        calculator.triangleIndices = indices;
        calculator.vertices = flattened;
        return calculator;
    }

    public double ComputeVolume()
    {
        if (triangleIndices == null || triangleIndices.Count == 0 || vertices == null || vertices.Count == 0)
        {
            throw new Exception("Triangle indices or vertices are missing.");
        }

        // Each triangle takes three consecutive indices, so a remainder would leave a partial
        // triangle.
        if (triangleIndices.Count % 3 != 0)
        {
            throw new Exception("Triangle index count is not a multiple of three.");
        }

        List<double> volumes = new List<double>();
        for (int i = 0; i < triangleIndices.Count; i += 3)
        {
            volumes.Add(SignedTetrahedronVolume(vertices[triangleIndices[i]], vertices[triangleIndices[i + 1]], vertices[triangleIndices[i + 2]]));
        }

        return Math.Abs(volumes.Sum());
    }

    // Signed volume of the tetrahedron spanned by the triangle and the first vertex.
    private double SignedTetrahedronVolume(Vector32 p1, Vector32 p2, Vector32 p3)
    {
        Vector32 origin = vertices[0];
        p1 -= origin;
        p2 -= origin;
        p3 -= origin;

        double v321 = p3.X * p2.Y * p1.Z;
        double v231 = p2.X * p3.Y * p1.Z;
        double v312 = p3.X * p1.Y * p2.Z;
        double v132 = p1.X * p3.Y * p2.Z;
        double v213 = p2.X * p1.Y * p3.Z;
        double v123 = p1.X * p2.Y * p3.Z;

        // This is one sixth of the triple product p1·(p2×p3); for p1=(1,0,0), p2=(0,1,0),
        // p3=(0,0,1) only v123 is 1, giving 1/6.
        return (1.0 / 6.0) * (-v321 + v231 + v312 - v132 - v213 + v123);
    }
}
