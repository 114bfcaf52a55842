/*
 * Holds a triangle mesh built from point contours and computes the volume it encloses. Vertices
 * are all contour points flattened in order, and IndexBuilder supplies the triangle indices as
 * positions in that flattened list. Volume adds the signed tetrahedron volume of each triangle
 * against a common reference point and returns the absolute total.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TriangleMesh
{
    public List<int> TriangleIndices = new List<int>();
    public List<Vector3> Vertices = new List<Vector3>();

    public static TriangleMesh Create(List<List<Vector3>> contours, FontKind fontKind, Options2 options)
    {
        List<int> indices = IndexBuilder.BuildIndex(contours, fontKind, options).ToList();
        List<Vector3> vertices;

        vertices = contours.SelectMany(points => points).ToList();

        return new TriangleMesh
        {
            TriangleIndices = indices,
            Vertices = vertices
        };
    }

    public double Volume()
    {
        // Throws when there are no triangles or vertices, or when the index count is not a
        // multiple of three.
        if (TriangleIndices == null || TriangleIndices.Count == 0 || Vertices == null || Vertices.Count == 0)
            throw new Exception(StringResolver.Resolve(539550794));

        if (TriangleIndices.Count % 3 != 0)
            throw new Exception(StringResolver.Resolve(539556791));

        List<double> volumes = new List<double>();

        for (int i = 0; i < TriangleIndices.Count; i += 3)
        {
            volumes.Add(
                SignedVolume(
                    Vertices[TriangleIndices[i]],
                    Vertices[TriangleIndices[i + 1]],
                    Vertices[TriangleIndices[i + 2]]
                )
            );
        }

        // The signed parts cancel outside the surface, so the absolute sum is the enclosed volume
        // for a closed, consistently oriented mesh.
        return Math.Abs(volumes.Sum());
    }


    /// <summary>
    /// The six terms expand the scalar triple product p1·(p2×p3), divided by 6. For p1=(1,0,0),
    /// p2=(0,1,0), p3=(0,0,1) relative to the origin, only term6 is 1, giving 1/6. Using
    /// Vertices[0] as the reference point leaves a closed mesh's total unchanged.
    /// </summary>
    private double SignedVolume(Vector3 p1, Vector3 p2, Vector3 p3)
    {
        Vector3 origin = Vertices[0];

        p1 -= origin;
        p2 -= origin;
        p3 -= origin;

        double term1 = p3.X * p2.Y * p1.Z;
        double term2 = p2.X * p3.Y * p1.Z;
        double term3 = p3.X * p1.Y * p2.Z;
        double term4 = p1.X * p3.Y * p2.Z;
        double term5 = p2.X * p1.Y * p3.Z;
        double term6 = p1.X * p2.Y * p3.Z;

        return 1.0 / 6.0 * (-term1 + term2 + term3 - term4 - term5 + term6);
    }
}
