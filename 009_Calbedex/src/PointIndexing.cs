/*
 * Turns polygon contours into an index array by feeding them to a Tessellator and mapping each
 * output element back to an input vertex number. BuildSet numbers input vertices consecutively
 * across all contours and stores them as float offsets from the first vertex of the first
 * non-empty contour. After tessellation, ToIndices turns each element into the stored number of
 * its vertex and keeps -1 entries as they are. The Vector2 overloads lift points to z = 0 and drop
 * z again on output. The out-list overload also numbers vertices that carry no number after
 * tessellation and returns their positions.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class PointIndexing
{
    private static object? Converter(FloatVector3 point, object[] p, float[] values)
    {
        if (p.Length > 0)
        {
            return p[0];
        }

        return null;
    }

    private static object? Placeholder(FloatVector3 point, object[] p, float[] values)
    {
        return null;
    }

    public static int[] ComputeIndices(List<List<Vector2>> triangles, CompareKind compareKind)
    {
        // The default RouteGoal is passed on.
        return ComputeIndices(
            triangles.Select(e => e.Select(v => new Vector32(v.X, v.Y, 0d)).ToList()).ToList(),
            compareKind, default(RouteGoal));
    }

    public static int[] ComputeIndices(List<List<Vector32>> triangles, CompareKind compareKind, RouteGoal goal)
    {
        // Fixes faces to at most three vertices.
        return ComputeIndices(triangles, 3, compareKind, goal);
    }

    public static int[] ComputeIndices(List<List<Vector2>> triangles, int maxVerticesPerFace,
        out List<Vector2> result, CompareKind compareKind)
    {
        var indices = ComputeIndices(
            triangles.Select(e => e.Select(v => new Vector32(v.X, v.Y, 0d)).ToList()).ToList(),
            maxVerticesPerFace, out List<Vector32> points, compareKind);
        result = points.Select(p => new Vector2(p.X, p.Y)).ToList();
        return indices;
    }

    public static int[] ComputeIndices(List<List<Vector32>> triangles, int maxVerticesPerFace,
        out List<Vector32> result, CompareKind compareKind)
    {
        var set = BuildSet(triangles, out var origin, default(RouteGoal));
        // With Placeholder the callback yields null for any point; vertices left with a null Value
        // are numbered below.
        set.Tessellate(compareKind, default(TessellationOutput), maxVerticesPerFace, new ScriptInvoker(Placeholder), default(FloatVector3));

        // total counts all input vertices and is the first number free for new ones.
        var total = 0;
        triangles.ForEach(e => total += e.Count);

        result = new List<Vector32>();
        var added = 0;
        for (var i = 0; i < set.GetVertices().Length; i++)
        {
            if (set.GetVertices()[i].Value == null)
            {
                ref var entry = ref set.GetVertices()[i];
                // New vertices are numbered after the input ones: with two triangles (total 6),
                // the first unnumbered vertex gets 6, the next 7.
                entry.Value = total + added++;
                // Adds origin back so returned positions are in the input coordinates.
                result.Add(new Vector32(set.GetVertices()[i].Key.X, set.GetVertices()[i].Key.Y, set.GetVertices()[i].Key.Z) + origin);
            }
        }

        return ToIndices(set);
    }

    public static int[] ComputeIndices(List<List<Vector32>> triangles, int maxVerticesPerFace,
        CompareKind compareKind, RouteGoal goal)
    {
        var set = BuildSet(triangles, goal);
        // Converter returns the first element of the object array, or null when it is empty.
        set.Tessellate(compareKind, default(TessellationOutput), maxVerticesPerFace, new ScriptInvoker(Converter), default(FloatVector3));
        return ToIndices(set);
    }

    private static Tessellator BuildSet(List<List<Vector32>> triangles, out Vector32 origin, RouteGoal goal)
    {
        var set = new Tessellator();
        var index = 0;
        var originSet = false;
        origin = Vector32.Zero();
        foreach (var triangle in triangles)
        {
            var entries = new LabeledValue[triangle.Count];
            // The origin is the first vertex of the first non-empty contour; all stored
            // coordinates are offsets from it.
            if (!originSet && entries.Length != 0)
            {
                originSet = true;
                origin = triangle[0];
            }

            for (var i = 0; i < entries.Length; i++)
            {
                entries[i].Key.X = (float)(triangle[i].X - origin.X);
                entries[i].Key.Y = (float)(triangle[i].Y - origin.Y);
                entries[i].Key.Z = (float)(triangle[i].Z - origin.Z);
                // The running index spans all contours, so a second triangle gets 3, 4 and 5.
                entries[i].Value = index++;
            }

            set.AddContour(entries, goal);
        }

        return set;
    }

    private static Tessellator BuildSet(List<List<Vector32>> triangles, RouteGoal goal)
    {
        return BuildSet(triangles, out _, goal);
    }

    private static int[] ToIndices(Tessellator set)
    {
        if (set.GetElementCount() == 0)
        {
            return new int[0];
        }

        var indices = new int[set.GetElements().Length];
        for (var i = 0; i < set.GetElements().Length; i++)
        {
            var entry = set.GetElements()[i];
            // Each non -1 element indexes the vertex array, and that vertex's Value, cast to int,
            // becomes the output index.
            indices[i] = entry == -1 ? -1 : (int)set.GetVertices()[entry].Value;
        }

        return indices;
    }
}
