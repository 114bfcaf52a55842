/*
 * Mesh2 stores a 2D shape as a vertex list with two index lists: Triangles holds three vertex
 * indices per filled triangle, and Edges holds pairs of indices for line segments. The transform
 * overrides change the vertices in place, and only scaling also changes Width. InitializeContext
 * and Tessellate feed bounds and segment endpoints to the caller. Parse, AddVertices and
 * AddPolylines build the index lists, triangulating polygons through helpers that return
 * loop-local indices, which are then shifted into this mesh's vertex numbering. ToXElement and
 * FromXml map the fields to and from short XML attribute names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

internal sealed partial class Mesh2 : ShapeBase
{
   public int Group;
   public byte[] Payload;
   public double Width;
   public ClosureKind Closure;
   public bool IsFilled;
   private Layer layer;
   private Style style;
   public List<Vector2> Vertices = new List<Vector2>();
   public List<int> Triangles = new List<int>();
   public List<int> Edges = new List<int>();
   public List<Vector2> Anchors = new List<Vector2>();
   public bool IsEnabled = true;
   public bool IsSelectable = true;

   public Mesh2(int row, int group, double dWidth, int column, byte[] payload = null, bool isFilled = false, uint? version = null)
   {
      this.Row = row;
      this.Group = group;
      this.Width = dWidth;
      this.Column = column;
      this.Payload = payload;
      this.IsFilled = isFilled;
      this.Version = version;
   }

   /// <summary>
   /// preform affine transform
   /// </summary>
   /// <param name="delta"></param>
   public override void WriteElement(Vector2 delta)
   {
      // Translates every vertex by delta; Width and the index lists stay unchanged.
      for (int a = 0; a < Vertices.Count; a++)
         Vertices[a] += delta;
   }

   public override void WriteNumber(double percentage)
   {
      for (int a = 0; a < Vertices.Count; a++)
         Vertices[a] *= percentage;
      // Line thickness scales with the geometry, so a percentage of 2 turns a Width of 1.5 into 3.
      this.Width *= percentage;
   }

   public override void RotateAround(double angle, Vector2 center)
   {
      // Rotation leaves Width unchanged, since thickness does not depend on direction.
      for (int a = 0; a < Vertices.Count; a++)
         Vertices[a] = Vertices[a].RotatedAround(angle, center);
   }

   public override void InitializeContext(BoundingBox extents)
   {
      // The local box is built from the vertices first and then merged into the caller's extents.
      BoundingBox extt = new BoundingBox();
      foreach (Vector2 a in Vertices)
         extt.Expand(a);
      // When the shape has edges, the box is padded by half the stroke width on each side, so x
      // from 0 to 10 with Width 2 becomes -1 to 11.
      if (Edges.Count > 0)
      {
         extt.Expand(extt.Min - new Vector2(this.Width / 2, this.Width / 2));
         extt.Expand(extt.Max + new Vector2(this.Width / 2, this.Width / 2));
      }
      extents.Expand(extt);
   }

   public override void Tessellate(ref List<Vector2> stack, ref List<int> _id, BoundingBox extents)
   {
      // Each edge index adds its vertex, so each segment adds two points to stack and two copies
      // of Row to _id.
      foreach (int a in Edges)
      {
         stack.Add(Vertices[a]);
         _id.Add(Row);
      }
   }

   public override string ToString()
   {
      return "graph{points=" + JoinItems(Vertices) + ",arrows:" + JoinItems(Edges) + ",tri:" + JoinItems(Triangles);
   }

   public override bool IsValid()
   {
      return false;
   }

   public static Mesh2 Parse(string[] fields, bool hasColors)
   {
      // Fields 1 to 4 are row, group, width and column, and width is parsed with the invariant
      // culture.
      Mesh2 ns = new Mesh2(int.Parse(fields[1]), int.Parse(fields[2]), double.Parse(fields[3], Cultures.Invariant), int.Parse(fields[4]), null, false);
      if (hasColors)
      {
         // Sets the top eight bits, so a Row of 5 becomes 0xFF000005, which is negative as an int.
         ns.Row = (int)(ns.Row | 0xFF000000);
         ns.Group = (int)(ns.Group | 0xFF000000);
      }
      int mA = 5;
      int pA = 6;
      int kPoints = int.Parse(fields[mA]);
      int nTriPoints = int.Parse(fields[pA]);
      int a;
      // Vertex coordinates start at field 7 as x,y pairs, so with kPoints 2 they occupy fields 7
      // to 10 and the index data starts at field 11, which is nMG_ID.
      for (a = 0; a < kPoints; a++)
      {
         ns.Vertices.Add(new Vector2(
              double.Parse(fields[mA + 2 + a * 2], Cultures.Invariant),
              double.Parse(fields[mA + 3 + a * 2], Cultures.Invariant)
              ));
      }
      int tIndex = 0;
      int nMG_ID = pA + 1 + kPoints * 2;
      List<List<Vector2>> triLoops = new List<List<Vector2>>();
      triLoops.Add(new List<Vector2>());

      // nTriPoints counts every index token, count tokens included: a group like 4,0,1,2,3 uses
      // five tokens, and the sign of each count is ignored.
      while (nTriPoints > tIndex)
      {
         int kstore = int.Parse(fields[nMG_ID + tIndex++]);
         kstore = Math.Abs(kstore);
         if (kstore == 3)   //fast triangles
         {
            ns.Triangles.Add(int.Parse(fields[nMG_ID + tIndex++]));
            ns.Triangles.Add(int.Parse(fields[nMG_ID + tIndex++]));
            ns.Triangles.Add(int.Parse(fields[nMG_ID + tIndex++]));
            continue;
         }
         // One loop list is reused, so it is cleared before each polygon is collected.
         triLoops[0].Clear();
         int[] loop = new int[kstore];

         for (int k = 0; k < kstore; k++)
         {
            loop[k] = int.Parse(fields[nMG_ID + tIndex++]);
            triLoops[0].Add(ns.Vertices[loop[k]]);
         }
         foreach (int idx in PointIndexing.ComputeIndices(triLoops, CompareKind.Default))
         {
            // The returned indices are positions within the loop, and loop[idx] turns them back
            // into vertex indices.
            ns.Triangles.Add(loop[idx]);
         }
      }
      return ns;
   }

   public void AddVertices(List<Vector2> v1, bool bClose, bool tri)
   {
      int mOld = Vertices.Count;
      Vertices.AddRange(v1);
      // Adds one segment per consecutive pair: with mOld 4 and three points, Edges gets 4,5 and
      // 5,6.
      if (bClose)
         for (int a = 0; a < v1.Count - 1; a++)
         {
            Edges.Add(a + mOld);
            Edges.Add(a + 1 + mOld);
         }
      // v1 must have at least one point. A repeated closing point is removed from the caller's
      // list before triangulation, but it stays in Vertices.
      if (v1[v1.Count - 1] == v1[0])
         v1.RemoveAt(v1.Count - 1);
      if (tri)
         foreach (int t in new PolygonTriangulator().Triangulate(v1.ToArray(), false))
         {
            // Triangulator indices are local to v1 and are shifted by the vertex count from before
            // the append.
            Triangles.Add(t + mOld);
         }
   }

   public void AddPolylines(List<List<Vector2>> v1, bool bClose, bool tri)
   {
      List<Vector2> poly;

      if (!bClose && !tri)
         return;
      foreach (List<Vector2> v2 in v1)
      {
         poly = v2;
         // Removes consecutive duplicate points in place, which changes the caller's lists, so
         // A,A,B becomes A,B.
         for (int i = 1; i < poly.Count;)
         {
            if (poly[i - 1] == poly[i])
               poly.RemoveAt(i);
            else
               i++;
         }
      }
      if (!bClose)
      {
         // Here only triangles are wanted, so polylines with fewer than three points are dropped.
         v1 = v1.Where(x => x.Count > 2).ToList();
      }
      IndexOffsetHolder your1 = new IndexOffsetHolder
      {
         Offset = Vertices.Count
      };

      foreach (List<Vector2> v2 in v1)
      {
         if (bClose)
            for (int i = 0; i < v2.Count - 1; i++)
            {
               // Vertices.Count is read before this polyline is appended, so each polyline's edges
               // index its own block.
               Edges.Add(Vertices.Count + i);
               Edges.Add(Vertices.Count + i + 1);
            }
         Vertices.AddRange(v2);
      }
      if (tri)
      {
         // All polylines are triangulated together, and the result is shifted by the vertex count
         // captured before any polyline was appended.
         int[] storeIdx = PointIndexing.ComputeIndices(v1, CompareKind.Default);
         if (your1.Offset > 0)
            storeIdx = Array.ConvertAll(storeIdx, your1.ShiftIndex);
         Triangles.AddRange(storeIdx);
      }

   }

   public override XElement ToXElement(bool colors, int mode = 5)
   {
      string format = IndentString(mode);
      // LINQ to XML skips null content, so optional attributes are only written when they apply.
      // Note that "a" holds Triangles and "t" holds Edges.
      XElement p = new XElement("g",
          new XAttribute("id", Row.ToString()),
          new XAttribute("mg", Group.ToString()),
          new XAttribute("width", Width.ToString(format, CultureInfo.InvariantCulture)),
          new XAttribute("v", JoinItems(Vertices, mode)),
          new XAttribute("a", JoinItems(Triangles)),
          new XAttribute("t", JoinItems(Edges)),
          colors ? new XAttribute("clr", Column.ToString()) : null,
          this.IsEnabled ? null : new XAttribute("nf", 0),
          Closure != 0 ? new XAttribute("tp", (int)Closure) : null,
          IsFilled ? new XAttribute("pr", IsFilled.ToString()) : null,
          Version.HasValue ? new XAttribute("aa", Version.Value.ToString()) : null);

      if (Payload != null)
      {
         p.Add(new XAttribute("i", Convert.ToBase64String(Payload)));
         // Anchors are written only along with a payload.
         if (Anchors.Count > 0)
         {
            p.Add(new XAttribute("imgmap", JoinItems(Anchors, mode)));
         }
      }
      return p;
   }
   internal static Mesh2 FromXml(XElement x, int WhichMode)
   {
      // Column comes from WhichMode and not from "clr". The "v", "a" and "t" attributes must be
      // present.
      Mesh2 ns = new Mesh2(int.Parse(x.Attribute("id").Value), int.Parse(x.Attribute("mg").Value),
          double.Parse(x.Attribute("width").Value, CultureInfo.InvariantCulture), WhichMode);
      if (x.Attribute("aa") != null)
         ns.Version = uint.Parse(x.Attribute("aa").Value);
      string[] v = x.Attribute("v").Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      string[] a = x.Attribute("a").Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      string[] t = x.Attribute("t").Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

      ns.Vertices = v.Select(s => Vector2.Parse(s)).ToList();
      ns.Triangles = a.Select(s => int.Parse(s)).ToList();
      ns.Edges = t.Select(s => int.Parse(s)).ToList();

      // The presence of "nf" alone disables the shape, and its value is not read.
      if (x.Attribute("nf") != null)
         ns.IsEnabled = false;

      if (x.Attribute("tp") != null)
         ns.Closure = (ClosureKind)int.Parse(x.Attribute("tp").Value);

      XAttribute pr = x.Attribute("pr");
      if (pr != null)
         Boolean.TryParse(pr.Value, out ns.IsFilled);

      //read raster image, if embeded
      XAttribute dat = x.Attribute("i");
      if (dat != null)
      {
         ns.Payload = Convert.FromBase64String(dat.Value);

         // Anchors are read only when a payload is present, matching ToXElement.
         if (x.Attribute("imgmap") != null)
         {
            string[] aa = x.Attribute("imgmap").Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            ns.Anchors = aa.Select(s => Vector2.Parse(s)).ToList();

         }
      }

      return ns;
   }

   public Style GetStyle()
   {
      return style;
   }

   public void SetStyle(Style style)
   {
      this.style = style;
   }

   public Layer GetLayer()
   {
      return layer;
   }

   public void SetLayer(Layer layer)
   {
      this.layer = layer;
   }

   private sealed class IndexOffsetHolder
   {
      public int Offset;

      /// <summary>
      /// Passed as the converter to Array.ConvertAll in AddPolylines.
      /// </summary>
      internal int ShiftIndex(int nPointIndex)
      {
         return nPointIndex + Offset;
      }
   }
}
