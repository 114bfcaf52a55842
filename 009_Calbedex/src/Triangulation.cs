/*
 * Holds a 2D triangle mesh made of three parts: a flat index list with three entries per triangle,
 * a point list, and closed contour loops of point indices. Polygons enter through Build, which
 * triangulates them with PointIndexing, drops degenerate triangles, removes points that no
 * triangle uses and traces the mesh boundary into contours. Meshes can be joined with Merge and
 * written to XML or to a zip-wrapped binary block and read back. Neither format stores Contours,
 * so a loaded mesh has an empty contour list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

internal sealed class Triangulation
{
    /// <summary>
    /// Every three consecutive entries form one triangle, and each entry is an index into Points.
    /// </summary>
    public List<int> Indices = new List<int>();
    public List<Vector2> Points = new List<Vector2>();
    /// <summary>
    /// Each array is a closed loop of indices into Points; the last entry connects back to the
    /// first, which is not repeated.
    /// </summary>
    internal List<int[]> Contours  = new List<int[]>();

    public Triangulation() { }
    #region ctor

    public static Triangulation FromDrawing(PathSet e)
    {
        List<Polygon> path = e.GetPaths();
        return Build(path.Select(p => p.GetVertices()).ToList(), default(CompareKind));
    }
    public static Triangulation FromPolygons(List<List<Vector2>> e)
    {
        return Build(e, default(CompareKind));
    }

    /// <summary>
    /// Stores the given lists themselves, not copies, so the caller and this mesh see each other's
    /// later changes.
    /// </summary>
    public static Triangulation Create(List<Vector2> nodePosition, List<int> polyIndexes, List<int[]> pushPinTriangles)
    {
        Triangulation k = new Triangulation
        {
            Points = nodePosition,
            Indices = polyIndexes,
            Contours = pushPinTriangles
        };
        return k;
    }
    #endregion

    /// <summary>
    /// Returns the live list, so edits to it change this mesh.
    /// </summary>
    public List<int[]> GetContours()
    {
        return Contours;
    }

    public static Triangulation Merge(Triangulation first, Triangulation second)
    {
        Triangulation result = new Triangulation();
        result.Indices = first.Indices;
        result.Points = first.Points;
        result.Contours = first.Contours;
        // The second mesh's points are appended after the first mesh's points, so its indices and
        // contours are shifted by the first mesh's point count. With 4 points in the first mesh,
        // index 2 in the second becomes 6.
        int offset = first.Points.Count();
        result.Indices = result.Indices.Concat(second.Indices.Select(i => i + offset)).ToList();
        result.Contours = result.Contours.Concat(second.Contours.Select(c => c.Select(i => i + offset).ToArray())).ToList();
        result.Points = result.Points.Concat(second.Points).ToList();
        return result;
    }


    #region Serialization

    /// <summary>
    /// Writes indices separated by spaces and points separated by '|', each point formatted by
    /// Vector2.ToString; an empty list leaves its element without text.
    /// </summary>
    public XElement ToXml()
    {
        XElement intArray = new XElement("InterArray");
        XElement xyzArra = new XElement("XyzArray");
        if (Indices.Count > 0)
            intArray.Add(string.Join(" ", Indices.Select(e => e.ToString())));
        if (Points.Count > 0)
            xyzArra.Add(string.Join("|", Points.Select(p => p.ToString())));
        XElement root = new XElement("KTriSurfaceData");
        root.Add(intArray);
        root.Add(xyzArra);
        return root;
    }
    public override string ToString()
    {
        return ToXml().ToString();
    }

    /// <summary>
    /// Both child elements must exist. Points are read with Vector2.Parse, so the format it accepts
    /// must match what ToXml writes. Contours stays empty.
    /// </summary>
    public static Triangulation FromXml(XElement e)
    {
        Triangulation k = new Triangulation();
        k.Indices = e.Element("InterArray").Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        k.Points = e.Element("XyzArray").Value.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries)
            .Select(Vector2.Parse).ToList();
        return k;
    }

    /// <summary>
    /// Null or empty text yields null instead of an exception.
    /// </summary>
    public static Triangulation Parse(string e)
    {
        if (string.IsNullOrEmpty(e))
            return null;
        return FromXml(XElement.Parse(e));
    }

    #endregion

    #region Serialization_TriangleArray

    /// <summary>
    /// Writes one zip entry holding an int32 index count, an int32 double count, the int32 indices,
    /// and then X,Y doubles for each point in order. A null mesh gives an empty array.
    /// </summary>
    public static byte[] Serialize(Triangulation e)
    {
        if (e == null)
            return [];
        int polyIndexesSize = e.Indices.Count();
        // Counts doubles, two per point, not points.
        int pushPinsSize = e.Points.Count() * 2;
        var pI = e.Indices.ToArray();
        byte[] PolyIndexes = new byte[pI.Length * 4];
        Buffer.BlockCopy(pI, 0, PolyIndexes, 0, PolyIndexes.Length);
        double[] coordinates = e.Points.SelectMany(p => new List<double>() { p.X, p.Y }).ToArray();
        byte[] positions = new byte[coordinates.Length * 8];
        Buffer.BlockCopy(coordinates, 0, positions, 0, positions.Length);

        using (var fStream = new MemoryStream())
        {
            // leaveOpen keeps fStream usable after the archive is disposed. The archive finishes
            // writing only on dispose, which is why ToArray runs after this block closes.
            using (var zipArchive = new ZipArchive(fStream, ZipArchiveMode.Create, true))
            {
                using (var writer = zipArchive.CreateEntry("binFile", CompressionLevel.Optimal).Open())
                {
                    // BitConverter uses the machine's byte order, and Deserialize reads the values
                    // back the same way.
                    byte[] sizeIn = BitConverter.GetBytes(polyIndexesSize);
                    writer.Write(sizeIn, 0, sizeIn.Length);
                    byte[] pushPinSize = BitConverter.GetBytes(pushPinsSize);
                    writer.Write(pushPinSize, 0, pushPinSize.Length);
                    writer.Write(PolyIndexes, 0, PolyIndexes.Length);
                    writer.Write(positions, 0, positions.Length);
                }
            }

            return fStream.ToArray();
        }
    }

    /// <summary>
    /// For a mesh with 3 indices and 3 points, the header is 8 bytes, the indices fill bytes 8 to
    /// 19, and the 6 doubles start at byte 20.
    /// </summary>
    public static Triangulation Deserialize(byte[] e)
    {
        if (e == null)
            return null;

        using (var memoryStream = new MemoryStream(e))
        {
            using (var zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Read))
            {
                // Single throws unless exactly one entry is named binFile.
                using (Stream regionEntryStream = zipArchive.Entries.Single(entry => entry.Name == "binFile").Open())
                using (var buffer = new MemoryStream())
                {
                    regionEntryStream.CopyTo(buffer);
                    var result = new Triangulation();
                    byte[] inData = buffer.ToArray();

                    int polyIndexesSize = BitConverter.ToInt32(inData.Take(4).ToArray(), 0);
                    int pushPinsSize = BitConverter.ToInt32(inData.Skip(4).Take(4).ToArray(), 0);

                    var polyIndexesData = new byte[4 * polyIndexesSize];
                    System.Array.Copy(inData, 8, polyIndexesData, 0, 4 * polyIndexesSize);
                    var polyIndexes = Enumerable.Range(0, polyIndexesData.Length / 4)
                        .Select(i => BitConverter.ToInt32(polyIndexesData, i * 4)).ToList();

                    var doubleData = new double[pushPinsSize];
                    // Doubles start after the two header ints and the indices, at byte 4 * (2 +
                    // indexCount).
                    System.Buffer.BlockCopy(inData, 4 * (2 + polyIndexesSize), doubleData, 0, pushPinsSize * 8);
                    List<Vector2> vertexArray = new List<Vector2>();
                    // Stepping by pairs drops a trailing double if the count is odd.
                    for (int i = 0; i < doubleData.Length - 1; i += 2)
                    {
                        Vector2 d = new Vector2(doubleData[i], doubleData[i + 1]);
                        vertexArray.Add(d);
                    }

                    result.Indices = polyIndexes;
                    result.Points = vertexArray;
                    return result;
                }
            }
        }
    }

   #endregion

    #region surface recognition for KTri

    /// <summary>
    /// ComputeIndices' results index the concatenation of all polygons in input order, which is why
    /// vertices is flattened the same way.
    /// </summary>
    private static Triangulation Build(List<List<Vector2>> obj, CompareKind kind)
    {
        List<int> connectTriangles = PointIndexing.ComputeIndices(obj, kind).ToList();
        List<Vector2> vertices = obj.SelectMany(e => e).ToList();
        // Computes the mean of the doubled triangle areas. With no triangles this is 0.0 / 0 =
        // NaN, so no area test passes later.
        double d = CheckTriangleAreasMedian(connectTriangles, vertices);
        HashSet<int> remTri = GetRemovableVertices(connectTriangles, vertices, d);
        // remTri holds positions in the index list, not vertex ids, so whole triangles are
        // filtered out by position.
        connectTriangles = connectTriangles.Where((_, y) => !remTri.Contains(y)).ToList();
        List<int> unusedVertices = Enumerable.Range(0, vertices.Count).Except(connectTriangles).ToList();
        // Each index drops by the number of unused vertices below it. With unused {1, 3}, index 4
        // becomes 2, matching its place in outputVertices.
        List<int> reducedConnectedTriangle = connectTriangles.Select(e => e - unusedVertices.Count(u => u < e)).ToList();
        List<Vector2> outputVertices = vertices.Where((e, f) =>
                !unusedVertices.Contains(f)).ToList();
        Triangulation result = new Triangulation();
        result.Indices = reducedConnectedTriangle;
        // When nothing was pruned or no triangle is left, all points are kept, and each input
        // polygon becomes one contour.
        if (unusedVertices.Count == 0 || reducedConnectedTriangle.Count == 0)
        {
            result.Points = vertices;
            result.Contours = CreatePolyLines(obj);
        }
        else
        {
            result.Points = outputVertices;
            result.Contours = CreatePolyLines(reducedConnectedTriangle);
        }

        return result;
    }
    /// <summary>
    /// Only edges that belong to exactly one triangle survive GetTriangleEdges, so the loops traced
    /// here are the mesh boundary.
    /// </summary>
    static private List<int[]> CreatePolyLines(List<int> intArray)
    {
        List<int> triangles = intArray;

        HashSet<(int, int)> edges = GetTriangleEdges(triangles);
        Dictionary<int, List<int>> adjacency = BuildAdjacency(edges);

        return FindPolyLines(adjacency);
    }
    /// <summary>
    /// For a square split into (0,1,2) and (0,2,3), the shared edge 2-0 is added and then removed
    /// as 0-2. That leaves edges 0-1, 1-2, 2-3 and 3-0.
    /// </summary>
    static private HashSet<(int, int)> GetTriangleEdges(List<int> triangles)
    {
        var edges = new HashSet<(int, int)>();

        for (int i = 0; i < triangles.Count; i += 3)
        {
            int a = triangles[i];
            int b = triangles[i + 1];
            int c = triangles[i + 2];

            AddEdge(edges, a, b);
            AddEdge(edges, b, c);
            AddEdge(edges, c, a);
        }

        return edges;
    }
    static private Dictionary<int, List<int>> BuildAdjacency(HashSet<(int, int)> edges)
    {
        var adjacency = new Dictionary<int, List<int>>(edges.Count * 2);

        foreach (var edge in edges)
        {
            if (!adjacency.TryGetValue(edge.Item1, out var neighbors))
            {
                neighbors = new List<int>(2);
                adjacency[edge.Item1] = neighbors;
            }
            neighbors.Add(edge.Item2);

            if (!adjacency.TryGetValue(edge.Item2, out neighbors))
            {
                neighbors = new List<int>(2);
                adjacency[edge.Item2] = neighbors;
            }
            neighbors.Add(edge.Item1);
        }

        return adjacency;
    }
    /// <summary>
    /// Walks from each vertex that has edges left, deleting each edge in both directions as it is
    /// used, until the walk returns to its start.
    /// </summary>
    static private List<int[]> FindPolyLines(Dictionary<int, List<int>> adjacency)
    {
        List<int[]> polyLines = new List<int[]>();

        foreach (int key in adjacency.Keys.ToList())
        {
            if (!adjacency.TryGetValue(key, out var neighbors) || neighbors.Count == 0)
                continue;

            // Start a new polyline
            List<int> polyLine = new List<int> { key };
            int neighbor = neighbors[0];

            neighbors.RemoveAt(0);
            adjacency[neighbor].Remove(key);

            // Extend the polyline until it returns to the start
            while (neighbor != key)
            {                   
                polyLine.Add(neighbor);

                // The walk needs every vertex it enters to still have an unused edge. This holds
                // when each boundary vertex has an even number of boundary edges.
                var nextNeighbor = adjacency[neighbor][0];
                adjacency[neighbor].RemoveAt(0);
                adjacency[nextNeighbor].Remove(neighbor);

                neighbor = nextNeighbor;

            }

            // Loops of one or two vertices enclose nothing and are discarded.
            if (polyLine.Count > 2)
                polyLines.Add(polyLine.ToArray());
        }
        return polyLines;
    }
    /// <summary>
    /// Toggles the edge regardless of direction, so an edge seen an even number of times ends up
    /// absent.
    /// </summary>
    private static void AddEdge(HashSet<(int, int)> edges, int v1, int v2)
    {
        var key = (v1, v2); var reverseKey = (v2, v1);
        if (edges.Contains(reverseKey))
        {
            edges.Remove(reverseKey);
        }
        else if (edges.Contains(key))
        {
            edges.Remove(key);
        }
        else
        {
            edges.Add(key);
        }
    }

    /// <summary>
    /// Polygons with 4 and 3 vertices give the contours [0,1,2,3] and [4,5,6].
    /// </summary>
    private static List<int[]> CreatePolyLines(List<List<Vector2>> obj)
    {
        int accumulatedCount = 0;

        List<int[]> connectTrianglesArray = obj.Select(e =>
        {
            // The lambda updates a captured counter, so the ranges are correct only because ToList
            // enumerates once, in order.
            int[] connect = Enumerable.Range(accumulatedCount,e.Count).ToArray();
            accumulatedCount += e.Count;
            return connect;
        }).ToList();
        return connectTrianglesArray;
    }

    /// <summary>
    /// Returns the absolute cross product, which is twice the triangle's area.
    /// </summary>
    private static double GetTriangleArea(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        var dx1 = p1.X; var dy1 = p1.Y;
        var dx2 = p2.X; var dy2 = p2.Y;
        var dx3 = p3.X; var dy3 = p3.Y;

        var area = Math.Abs((dx1 * (dy2 - dy3) + dx2 * (dy3 - dy1) + dx3 * (dy1 - dy2)));

        return area;
    }

    private static double CheckTriangleAreasMedian(List<int> triangles, List<Vector2> vertices)
    {
        double totalArea = 0;

        for (int i = 0; i < triangles.Count - 2; i += 3)
        {
            int v1 = triangles[i];
            int v2 = triangles[i + 1];
            int v3 = triangles[i + 2];

            double area = GetTriangleArea(vertices[v1], vertices[v2], vertices[v3]);
            totalArea += area;
        }

        return totalArea / (triangles.Count / 3);
    }

    /// <summary>
    /// A triangle is removed only if its area is below 0.1% of the mean and its smallest angle is
    /// under 0.001 radians. With a mean of 200, the area cutoff is 0.2.
    /// </summary>
    private static bool RemoveTriangle(Vector2 p1, Vector2 p2, Vector2 p3, double MedianArea)
    {
        var triangleArea = GetTriangleArea(p1, p2, p3);

        if ((triangleArea) < (MedianArea * 0.001))
            return CalculateMinAngle(p1, p2, p3) < (0.001);

        return false;
    }

    /// <summary>
    /// Finds two angles by the law of cosines and the third as π minus both, all in radians. A
    /// zero-length side yields NaN, which fails the caller's comparison.
    /// </summary>
    private static double CalculateMinAngle(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        double d1 = Vector2.Distance(p1, p2);
        double d2 = Vector2.Distance(p2, p3);
        double d3 = Vector2.Distance(p3, p1);

        double alpha = Math.Acos((Math.Pow(d1, 2) + Math.Pow(d2, 2) - Math.Pow(d3, 2)) /
           (2 * d1 * d2));

        double betta = Math.Acos((Math.Pow(d2, 2) + Math.Pow(d3, 2) - Math.Pow(d1, 2)) /
               (2 * d2 * d3));

        double gamma = Math.PI - alpha - betta;

        double minAngle = new List<double>() { alpha, betta, gamma }.Min();


        return minAngle;
    }

    /// <summary>
    /// Returns positions in TriangleArray for every triangle that repeats a vertex index or passes
    /// RemoveTriangle.
    /// </summary>
    private static HashSet<int> GetRemovableVertices(List<int> TriangleArray, List<Vector2> obj, double threshold)
    {
        HashSet<int> indexToRem = new HashSet<int>();

        for (int i = 0; i < TriangleArray.Count - 2; i += 3)
        {
            int v1 = TriangleArray[i];
            int v2 = TriangleArray[i + 1];
            int v3 = TriangleArray[i + 2];
            bool sameVertex = (v1 == v2) || (v1 == v3) || (v2 == v3);

            Vector2 p1 = obj[v1];
            Vector2 p2 = obj[v2];
            Vector2 p3 = obj[v3];

            if (sameVertex||RemoveTriangle(p1, p2, p3, threshold))
            {
                indexToRem.Add(i);
                indexToRem.Add(i + 1);
                indexToRem.Add(i + 2);
            }
        }
        return indexToRem;
    }


    #endregion
}
