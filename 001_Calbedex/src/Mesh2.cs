/*
 * Builds, combines and serializes a 2D triangle mesh made of a flat point list, a flat triangle
 * index list (three entries per triangle) and polygon faces. Polygon input goes through
 * Triangulate, which gets indices from IndexSorter, drops triangles with repeated or nearly
 * collinear corners, removes points no kept triangle uses, and renumbers the indices and faces to
 * match. ToXml/FromXml and ToBytes/FromBytes round-trip only points and indices, so faces come
 * back empty. Combine appends a second mesh by shifting its indices past the first mesh's points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO.Compression;
using System.IO;

internal sealed class Mesh2
{
    public List<int> Indices = new List<int>();
    public List<Point2D> Points = new List<Point2D>();
    internal List<int[]> Faces = new List<int[]>();

    public static Mesh2 FromDocument(ge document)
    {
        return Triangulate((from y in document.dgo() select y.GetVertices()).ToList(), default(FontKind));
    }

    public static Mesh2 FromPolygons(List<List<Point2D>> polygons)
    {
        return Triangulate(polygons, default(FontKind));
    }

    public static Mesh2 Create(List<Point2D> points, List<int> indices, List<int[]> faces)
    {
        return new Mesh2
        {
            Points = points,
            Indices = indices,
            Faces = faces
        };
    }

    public List<int[]> GetFaces()
    {
        return Faces;
    }

    /// <summary>
    /// Builds new lists through Concat, so neither input's lists are changed. For example, if first
    /// has 4 points, second's index 2 becomes 6 and its face [0,1,2] becomes [4,5,6].
    /// </summary>
    public static Mesh2 Combine(Mesh2 first, Mesh2 second)
    {
        Mesh2 c = new Mesh2
        {
            Indices = first.Indices,
            Points = first.Points
        };
        c.Faces = first.Faces;
        int sh = first.Points.Count();

        IEnumerable<int> indx = from i in second.Indices select i + sh;
        c.Indices = (c.Indices.Concat(indx)).ToList();

        var fcs = from f in second.Faces select f.Select(j => j + sh).ToArray();
        c.Faces = (c.Faces.Concat(fcs)).ToList();

        c.Points = (c.Points.Concat(second.Points)).ToList();
        return c;
    }

    /// <summary>
    /// Returns a root element holding an index element and a point element; an empty list leaves
    /// its element with no text.
    /// </summary>
    public XElement ToXml()
    {
        XElement xElement = new XElement(StringResolver.Resolve(539550898));
        XElement xElement2 = new XElement(StringResolver.Resolve(539550884));
        if (Indices.Count > 0)
        {
            xElement.Add(string.Join(StringResolver.Resolve(539593378), from a in Indices
                                                         select a.ToString()));
        }
        if (Points.Count > 0)
        {
            xElement2.Add(string.Join(StringResolver.Resolve(539574497), from a in Points
                                                          select a.ToString()));
        }
        return new XElement(StringResolver.Resolve(539550868))
        {
            xElement,
            xElement2
        };
    }

    public override string ToString() => ToXml().ToString();

    public static Mesh2 FromXml(XElement xe)
    {
        // Faces are not read back; a mesh from XML has an empty face list. Indices are split on a
        // single space, and empty index or point text gives an empty list.
        Mesh2 gm = new Mesh2
        {
            Indices = (from a in xe.Element(StringResolver.Resolve(539550898)).Value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                   select int.Parse(a)).ToList(),
            Points = (from a in xe.Element(StringResolver.Resolve(539550884)).Value.Split(new string[] { StringResolver.Resolve(539574497) }, StringSplitOptions.RemoveEmptyEntries)
                   select Point2D.Parse(a)).ToList()
        };
        return gm;
    }

    /// <summary>
    /// Null or empty text gives null rather than an empty mesh.
    /// </summary>
    public static Mesh2 Parse(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        return FromXml(XElement.Parse(text));
    }

    // Creates a compressed version of a mesh consisting of vertex indices and xy-coordinates.
    public static byte[] ToBytes(Mesh2 mesh)
    {
        // A null mesh gives an empty array, which FromBytes cannot read back, since it expects a
        // zip archive.
        if (mesh == null)
        {
            return new byte[0];
        }

        int i_lt_cnt = mesh.Indices.Count();
        // This counts doubles, not points: two per point.
        int v_lt_cnt = mesh.Points.Count() * 2;

        int[] i_lt = mesh.Indices.ToArray();
        byte[] i_arr = new byte[i_lt.Length * 4];
        // BlockCopy writes the machine's native byte order, so FromBytes must run with the same
        // endianness.
        Buffer.BlockCopy(i_lt, 0, i_arr, 0, i_arr.Length);

        // Flatten vertices
        double[] v_lt = mesh.Points.SelectMany(p => new List<double>() { p.X, p.Y }).ToArray();
        byte[] v_arr = new byte[v_lt.Length * 8];
        Buffer.BlockCopy(v_lt, 0, v_arr, 0, v_arr.Length);

        // The single entry holds an 8-byte header (index count, double count) followed by the raw
        // indices and doubles. For 3 indices and 2 points this gives 8 + 12 + 32 = 52 bytes before
        // compression.
        using (MemoryStream zip_ms = new MemoryStream())
        {
            // The leaveOpen argument keeps zip_ms usable after the archive is disposed, and the
            // archive must be disposed before ToArray so its central directory is written.
            using (ZipArchive zipArchive = new ZipArchive(zip_ms, ZipArchiveMode.Create, true))
            {
                using (Stream body = zipArchive.CreateEntry(StringResolver.Resolve(539551041), CompressionLevel.Optimal).Open())
                {
                    byte[] i_cnt_b = BitConverter.GetBytes(i_lt_cnt);
                    body.Write(i_cnt_b, 0, i_cnt_b.Length); // 4
                    byte[] v_cnt_b = BitConverter.GetBytes(v_lt_cnt);
                    body.Write(v_cnt_b, 0, v_cnt_b.Length); // 8
                    body.Write(i_arr, 0, i_arr.Length);
                    body.Write(v_arr, 0, v_arr.Length);
                }
            }
            return zip_ms.ToArray();
        }
    }

    // Creates a mesh from a compressed array of bytes containing vertex indices and xy-coordinates.
    public static Mesh2 FromBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            return null;
        }

        using (MemoryStream ms = new MemoryStream(bytes))
        {
            using (var archive = new ZipArchive(ms, ZipArchiveMode.Read))
            {
                // Single throws if the archive does not hold exactly one entry with this name.
                using (Stream body = archive.Entries.Single(entry => entry.Name == StringResolver.Resolve(539551041)).Open())
                using (MemoryStream buffer = new MemoryStream())
                {
                    body.CopyTo(buffer);
                    byte[] bte = buffer.ToArray();

                    int i_lt_cnt = BitConverter.ToInt32(bte.Take(4).ToArray(), 0);
                    int v_lt_cnt = BitConverter.ToInt32(bte.Skip(4).Take(4).ToArray(), 0);

                    byte[] data = new byte[4 * i_lt_cnt];
                    Array.Copy(bte, 8, data, 0, 4 * i_lt_cnt);
                    List<int> indcs = Enumerable.Range(0, data.Length / 4).Select(k => BitConverter.ToInt32(data, k * 4)).ToList();

                    double[] vex = new double[v_lt_cnt];
                    // The doubles start after the 8-byte header and the indices; with 3 indices
                    // that offset is 4 * (2 + 3) = 20.
                    Buffer.BlockCopy(bte, 4 * (2 + i_lt_cnt), vex, 0, v_lt_cnt * 8);

                    List<Point2D> vertx = new List<Point2D>();
                    // Reads pairs of doubles; an odd trailing double is ignored.
                    for (int i = 0; i < vex.Length - 1; i += 2)
                    {
                        Point2D vert = new Point2D(vex[i], vex[i + 1]);
                        vertx.Add(vert);
                    }
                    return new Mesh2
                    {
                        Indices = indcs,
                        Points = vertx
                    };
                }
            }
        }
    }
    /// <summary>
    /// The indices refer to positions in the concatenation of all polygons' points, which is why
    /// adP flattens them in the same order.
    /// </summary>
    private static Mesh2 Triangulate(List<List<Point2D>> polygons, FontKind kind)
    {
        List<int> indices = (from int c in IndexSorter.dhi(polygons, kind) select c).ToList();
        List<Point2D> adP = polygons.SelectMany(polygon => polygon).ToList();
        double meanArea = MeanTriangleArea(indices, adP);
        // Holds positions in the indices list, not vertex ids: all three slots of each rejected
        // triangle.
        HashSet<int> kPI = FindDegenerateTriangles(indices, adP, meanArea);
        List<int> indc = kPI.Select(k => indices[k]).Distinct().ToList(); // Remove duplicates
        // Remove selected triangles
        indices = indices.Where((int k, int l) => !kPI.Contains(l)).ToList();
        List<int> rm_j = indc.Except(indices).ToList(); // Vertices used only by removed triangles
        // Shifts each index down by the number of removed vertices below it. For example, with
        // rm_j = {2, 4}, index 5 becomes 3, which keeps indices aligned with the filtered adP.
        indices = indices.Select(index => index - rm_j.Count(j => j < index)).ToList();
        adP = adP.Where((Point2D k, int l) => rm_j.Contains(l) == false).ToList();
        return new Mesh2
        {
            Indices = indices,
            Points = adP,
            Faces = BuildFaces(polygons, rm_j)
        };
    }

    /// <summary>
    /// Each face lists the new, compacted indices of one polygon's surviving points in order. dv
    /// tracks that polygon's start in the original flat list, where removed is expressed, and unt
    /// its start in the compacted list. For example, a first polygon of 4 points with removed = {1}
    /// yields [0,1,2], after which unt = 3 and dv = 4.
    /// </summary>
    private static List<int[]> BuildFaces(List<List<Point2D>> polygons, List<int> removed)
    {
        List<int[]> fin = new List<int[]>();
        int unt = 0, dv = 0;

        for (int i = 0; i < polygons.Count; i++)
        {
            List<int> neFc = new List<int>();

            int prevr = 0;

            for (int j = 0; j < polygons[i].Count; j++)
            {
                if (removed.Contains(j + dv) == false)
                {
                    neFc.Add(prevr + unt);
                    prevr++;
                }
            }

            // Polygons left with fewer than three points give no face, but their points still
            // advance unt and dv.
            if (neFc.Count > 2)
            {
                fin.Add(neFc.ToArray());
            }
            unt += neFc.Count;
            dv += polygons[i].Count;
        }

        return fin;
    }
    /// <summary>
    /// Gives twice the triangle's area (the absolute cross-product determinant without halving);
    /// callers only compare it with a mean of the same measure, so the factor cancels.
    /// </summary>
    private static double TriangleArea(Point2D p1, Point2D p2, Point2D p3) => Math.Abs(p1.X * (p2.Y - p3.Y) + p2.X * (p3.Y - p1.Y) + p3.X * (p1.Y - p2.Y));

    // Gets average area of triangles in a mesh.
    private static double MeanTriangleArea(List<int> indices, List<Point2D> points)
    {
        double scalarsum = 0.0;

        for (int i = 0; i < indices.Count - 2; i += 3)
        {
            int i1 = indices[i], i2 = indices[i + 1], i3 = indices[i + 2];
            scalarsum += TriangleArea(points[i1], points[i2], points[i3]);
        }

        // Integer division counts whole triangles, so up to two leftover indices are ignored,
        // matching the loop bound.
        return scalarsum / (indices.Count / 3);
    }

    // Determines if 3 points are close to collinear.
    private static bool IsNearlyCollinear(Point2D p1, Point2D p2, Point2D p3, double avg)
    {
        // The threshold is a thousandth of the mean doubled area, so it scales with the mesh's
        // size.
        if (TriangleArea(p1, p2, p3) < avg * 0.001)
        {
            return true;
        }
        // Angles come from Math.Acos in radians, so 0.001 is about 0.057 degrees.
        return SmallestAngle(p1, p2, p3) < 0.001;
    }

    private static double SmallestAngle(Point2D p1, Point2D p2, Point2D p3)
    {
        double d12 = Point2D.Distance(p1, p2);
        double d23 = Point2D.Distance(p2, p3);
        double d31 = Point2D.Distance(p3, p1);

        // Law of cosines: val is the angle at p2, between sides p1p2 and p2p3.
        double val = Math.Acos((Math.Pow(d12, 2) + Math.Pow(d23, 2) - Math.Pow(d31, 2)) / (2.0 * d12 * d23));
        // v is the angle at p3; the third angle then follows from the angle sum of pi.
        double v = Math.Acos((Math.Pow(d23, 2) + Math.Pow(d31, 2) - Math.Pow(d12, 2)) / (2.0 * d23 * d31));
        double deg = Math.PI - val - v;
        double result = (new List<double> { val, v, deg }).Min();
        return result;
    }

    // Finds the index positions of degenerate triangles in triangulated data
    private static HashSet<int> FindDegenerateTriangles(List<int> indices, List<Point2D> points, double meanArea)
    {
        HashSet<int> set = new HashSet<int>();

        for (int i = 0; i < indices.Count - 2; i += 3)
        {
            int firstId = indices[i], didIt = indices[i + 1], whatId = indices[i + 2];
            bool sameId = firstId == didIt || firstId == whatId || didIt == whatId;
            Point2D first = points[firstId];
            Point2D s = points[didIt], d = points[whatId];

            // Triangles that reuse a vertex are caught by sameId before any area or angle work on
            // them.
            if (sameId || IsNearlyCollinear(first, s, d, meanArea))
            {
                set.Add(i);
                set.Add(i + 1);
                set.Add(i + 2);
            }
        }

        return set;
    }
}
