/*
 * Turns lists of point paths into an index array that refers back to the input points. BuildMesh
 * shifts every point by one origin, gives each point a running tag across all paths and adds each
 * path as a contour to a Mesh2. Tessellate then runs with a tag callback, and ExtractIndices
 * replaces each element's vertex with that vertex's tag. The Vector2 overloads lift points to Z =
 * 0 and hand off to the Vector32 ones.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Linq;

sealed class PointIndexBuilder
{
    /// <summary>
    /// Tag callback for Tessellate: returns the first of the given tags, or null when the array is
    /// empty, and ignores position and weights.
    /// </summary>
    static object ReturnFirstTag(Vector3 position, Object[] tags, float[] weights)
    {
        return tags.Length > 0 ? tags[0] : null;
    }
    /// <summary>
    /// Returns null whatever it is given, and the MapPoints overload with addedPoints relies on
    /// untagged vertices to find those the mesh added.
    /// </summary>
    static object ReturnNull(Vector3 position, Object[] tags, float[] weights)
    {
        return null;
    }
    public static int[] BuildIndices(System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> paths, RenderMode mode)
    {
        return BuildIndices(paths.Select(path => path.Select(point => new Vector32(point.X, point.Y, 0)).ToList()).ToList(), mode, default(MeshOptions));
    }
    public static int[] BuildIndices(System.Collections.Generic.List<System.Collections.Generic.List<Vector32>> paths, RenderMode mode, MeshOptions options)
    {
        // The polygon size is fixed at 3 here.
        return MapPoints(paths, 3, mode, options);
    }
    public static int[] MapPoints(System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> paths, int polygonSize, out System.Collections.Generic.List<Vector2> addedPoints, RenderMode mode)
    {
        // Added points come back without their Z, which matches the zero Z the inputs were given.
        int[] indices = MapPoints(paths.Select(path => path.Select(point => new Vector32(point.X, point.Y, 0)).ToList()).ToList(), polygonSize, out System.Collections.Generic.List<Vector32> added, mode);
        addedPoints = added.Select(point => new Vector2(point.X, point.Y)).ToList();
        return indices;
    }
    public static int[] MapPoints(System.Collections.Generic.List<System.Collections.Generic.List<Vector32>> paths, int polygonSize, out System.Collections.Generic.List<Vector32> addedPoints, RenderMode mode)
    {
        // Uses default options, and keeps origin so that added points can be shifted back.
        Mesh2 mesh = BuildMesh(paths, out Vector32 origin, default(MeshOptions));
        mesh.Tessellate(mode, default(SolverMode), polygonSize, ReturnNull, default(Vector3));
        int count = 0;
        // Total number of input points, equal to the number of tags BuildMesh handed out.
        paths.ForEach(path => count += path.Count);
        addedPoints = new System.Collections.Generic.List<Vector32>();
        int addedCount = 0;
        for (int i = 0; i < mesh.GetVertices().Length; ++i)
            if (mesh.GetVertices()[i].tag == null)
            {
                // Vertices still untagged after Tessellate were added by the mesh; they are numbered
                // after all input points, so with paths of 3 and 4 points the first added vertex
                // gets tag 7.
                mesh.GetVertices()[i].tag = count + addedCount++;
                // BuildMesh subtracted origin, so it is added back to give the position in input
                // coordinates.
                addedPoints.Add(new Vector32(mesh.GetVertices()[i].gpc.X, mesh.GetVertices()[i].gpc.Y, mesh.GetVertices()[i].gpc.Z) + origin);
            }
        return ExtractIndices(mesh);
    }
    public static int[] MapPoints(System.Collections.Generic.List<System.Collections.Generic.List<Vector32>> paths, int polygonSize, RenderMode mode, MeshOptions options)
    {
        Mesh2 mesh = BuildMesh(paths, options);
        mesh.Tessellate(mode, default(SolverMode), polygonSize, ReturnFirstTag, default(Vector3));
        return ExtractIndices(mesh);
    }
    static Mesh2 BuildMesh(System.Collections.Generic.List<System.Collections.Generic.List<Vector32>> paths, out Vector32 origin, MeshOptions options)
    {
        Mesh2 mesh = new Mesh2();
        int nextTag = 0;
        bool originSet = false;
        origin = Vector32.Zero();
        foreach (List<Vector32> path in paths)
        {
            LabeledValue[] values = new LabeledValue[path.Count];
            // Origin is the first point of the first non-empty path, so a first point (10, 5, 0)
            // turns (12, 5, 0) into (2, 0, 0), and later paths use the same origin.
            if (!originSet && values.Length > 0)
            {
                originSet = true;
                origin = path[0];
            }
            for (int i = 0; i < values.Length; ++i)
            {
                values[i].gpc.X = (float)(path[i].X - origin.X);
                values[i].gpc.Y = (float)(path[i].Y - origin.Y);
                values[i].gpc.Z = (float)(path[i].Z - origin.Z);
                // Tags run on across paths, so paths of 3 and 4 points get tags 0–2 and 3–6, their
                // positions in the flattened input.
                values[i].tag = nextTag++;
            }
            mesh.AddContour(values, options);
        }
        return mesh;
    }
    static Mesh2 BuildMesh(System.Collections.Generic.List<System.Collections.Generic.List<Vector32>> paths, MeshOptions options)
    {
        Vector32 origin;
        return BuildMesh(paths, out origin, options);
    }
    static int[] ExtractIndices(Mesh2 mesh)
    {
        // A mesh with a zero count yields an empty array rather than reading GetElements.
        if (mesh.GetElementCount() == 0)
            return new int[0];
        int[] indices = new int[mesh.GetElements().Length];
        for (int i = 0; i < mesh.GetElements().Length; ++i)
        {
            int vertex = mesh.GetElements()[i];
            // A -1 entry is copied as it is, and any other entry is a vertex index that is
            // replaced with that vertex's tag.
            indices[i] = vertex == -1 ? -1 : (int)mesh.GetVertices()[vertex].tag;
        }
        return indices;
    }
} // End Class PointIndexBuilder
