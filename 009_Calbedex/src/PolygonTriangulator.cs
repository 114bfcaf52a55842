/*
 * Triangulates a simple polygon by ear clipping and returns indices into the caller's point array,
 * three per triangle. Triangulate measures the signed area and reverses the point order when it is
 * negative, so the ring is always walked with one winding. BuildRing records each node's original
 * index, so the output indices still refer to the input. CutEars walks the circular list and cuts
 * any vertex whose turn test passes and whose triangle holds no other vertex. Vertices and head
 * are set by Triangulate, which must run before the parameterless size and area overloads are
 * used.
 */
using System;
using System.Collections.Generic;

internal sealed class PolygonTriangulator
{
    public Vector2[] Vertices;

    private Node head;

    public static float Infinity = 10000000000f;

    private bool IsNegativeTurn(Vector2 a, Vector2 b, Vector2 c, bool tolerant)
    {
        if (c == a || b == a)
        {
            return false;
        }

        // Edges are normalized so the 1E-05 threshold compares directions rather than lengths. The
        // early return above avoids normalizing a zero-length edge.
        Vector2 edge1 = b - a;
        Vector2 edge2 = c - a;
        edge1.Normalize();
        edge2.Normalize();
        double cross = Vector2.Cross(edge1, edge2);
        // Tolerant mode also counts near-collinear and slightly positive turns, with cross below
        // 1E-05, as negative; strict mode needs cross below -1E-05.
        if (tolerant)
        {
            if (cross < 1E-05)
            {
                return true;
            }
        }
        else if (cross < -1E-05)
        {
            return true;
        }

        return false;
    }

    private bool IsInsideTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 point, bool tolerant)
    {
        // The point counts as outside as soon as any edge test reports a negative turn, so in
        // tolerant mode points on or near an edge count as outside.
        if (IsNegativeTurn(b, a, point, tolerant))
        {
            return false;
        }

        if (IsNegativeTurn(c, b, point, tolerant))
        {
            return false;
        }

        if (IsNegativeTurn(a, c, point, tolerant))
        {
            return false;
        }

        return true;
    }

    private bool ContainsOtherVertex(Vector2 a, Vector2 b, Vector2 c, bool tolerant)
    {
        foreach (Vector2 vertex in Vertices)
        {
            // Vertices are compared by value, so a point at the same position as a corner never
            // blocks the ear.
            if (vertex != a && vertex != b && vertex != c && IsInsideTriangle(a, b, c, vertex, tolerant))
            {
                return true;
            }
        }

        return false;
    }

    public void GetSize(out float width, out float height)
    {
        GetSize(Vertices, out width, out height);
    }

    public void GetSize(Vector2[] points, out float width, out float height)
    {
        try
        {
            Vector2 min = new Vector2(Infinity, Infinity);
            Vector2 max = new Vector2(0.0 - Infinity, 0.0 - Infinity);
            for (int i = 0; i < points.Length; i++)
            {
                if (points[i].X < min.X)
                {
                    min.X = points[i].X;
                }

                if (points[i].Y < min.Y)
                {
                    min.Y = points[i].Y;
                }

                if (points[i].X > max.X)
                {
                    max.X = points[i].X;
                }

                if (points[i].Y > max.Y)
                {
                    max.Y = points[i].Y;
                }
            }

            width = (float)(max.X - min.X);
            height = (float)(max.Y - min.Y);
        }
        catch (Exception)
        {
            throw;
        }
    }

    public double GetArea()
    {
        return Math.Abs(GetArea(Vertices));
    }

    public double GetArea(Vector2[] points)
    {
        double area = 0.0;
        Vector2 first = points[0];
        // Fans out from the first point. For a unit right triangle this gives one term of
        // magnitude 1, so the area magnitude is 0.5; the sign depends on Vector2.Cross and on the
        // ring direction.
        for (int i = 1; i < points.Length - 1; i++)
        {
            Vector2 current = points[i];
            Vector2 next = points[i + 1];
            area += Vector2.Cross(next - first, current - first);
        }

        return area * 0.5;
    }

    public int[] Triangulate(Vector2[] points, bool flipWinding)
    {
        double area = GetArea(points);
        int i;
        if (area < 0.0)
        {
            Vertices = new Vector2[points.Length];
            for (i = points.Length - 1; i >= 0; i--)
            {
                // With n = 4, Vertices[0] is points[3], and BuildRing gives that node Index 3, so
                // the output indices map back to the caller's order.
                Vertices[i] = points[points.Length - 1 - i];
            }

            head = BuildRing(Vertices, reversed: true);
        }
        else
        {
            Vertices = points;
            head = BuildRing(points, reversed: false);
        }

        int[] triangles = CutEars(head);
        // Swapping the last two indices of each triangle restores the input's winding when the
        // caller asks for it; otherwise the triangles follow the reversed ring.
        if (area < 0.0 & flipWinding)
        {
            int[] flipped = new int[triangles.Length];
            for (int t = 0; t < triangles.Length / 3; t++)
            {
                flipped[t * 3] = triangles[t * 3];
                flipped[t * 3 + 1] = triangles[t * 3 + 2];
                flipped[t * 3 + 2] = triangles[t * 3 + 1];
            }

            return flipped;
        }

        return triangles;
    }

    private Node BuildRing(Vector2[] points, bool reversed)
    {
        Node first = new Node();
        Node node = null;
        Node current = first;
        current.Value = points[0];
        if (reversed)
        {
            current.Index = points.Length - 1;
        }
        else
        {
            current.Index = 0;
        }

        for (int i = 1; i < points.Length; i++)
        {
            node = new Node();
            if (reversed)
            {
                node.Index = points.Length - i - 1;
            }
            else
            {
                node.Index = i;
            }

            current.Next = node;
            node.Value = points[i];
            current = node;
        }

        // Closes the ring so the walk in CutEars can loop around without end checks.
        node.Next = first;
        return first;
    }

    private int[] CutEars(Node first)
    {
        List<int> list = new List<int>();
        Node node = first;
        int attempts = 0;
        // The loop is capped at 100 passes per vertex, so a polygon that never yields another ear
        // still ends, returning the triangles found so far.
        while (attempts < 100 * Vertices.Length)
        {
            attempts++;
            Vector2 a = node.Value;
            Vector2 b = node.Next!.Value;
            Vector2 c = node.Next.Next!.Value;
            // After 30 passes per vertex, the containment test switches to tolerant mode, so ears
            // with a vertex lying on their edges can also be cut.
            if (IsNegativeTurn(a, b, c, tolerant: false) && !ContainsOtherVertex(a, b, c, attempts > 30 * Vertices.Length))
            {
                list.Add(node.Index);
                list.Add(node.Next.Index);
                list.Add(node.Next.Next!.Index);
                // Unlinking b removes the ear tip from the ring. A square yields two triangles,
                // six indices, before the ring is down to two nodes.
                node.Next = node.Next.Next;
            }

            // Two remaining nodes point at each other, which ends clipping.
            if (node.Next.Next == node)
            {
                break;
            }

            node = node.Next;
        }

        return list.ToArray();
    }
}
