/*
 * Splits a simple polygon into triangles by ear clipping, and also measures its bounds and area.
 * Triangulate checks the signed area and reverses input with a negative area, so the clip loop
 * always sees one winding. It then links the vertices into a circular list whose nodes keep their
 * index in the caller's array. The loop walks that ring, and each time three consecutive vertices
 * turn the expected way and enclose no other vertex of Vertices, it records their indices and
 * unlinks the middle one. Vertices and head are instance state set by each Triangulate call, so
 * one instance should not run two triangulations at once.
 */
using System;
using System.Collections.Generic;

internal sealed class Triangulator
{
    /// <summary>
    /// Set by Triangulate: the caller's own array when its area is non-negative, otherwise a
    /// reversed copy. TestFuturePolygon scans every entry, including vertices already clipped from
    /// the ring.
    /// </summary>
    public Vector2[] Vertices;
    public static float InfinityValue = 10000000000.0f;

    private bool Intersect(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2)
    {
        var r = end1 - start1;
        var s = end2 - start2;
        var perpS = new Vector2(-s.Y, s.X);

        double t1 = (Vector2.Dot(perpS, start1) - Vector2.Dot(perpS, start2)) / Vector2.Dot(perpS, r);

        if (t1 >= 0 || t1 <= 1)
            return true;
        return false;
    }

    /// <summary>
    /// Returns true when the normalized cross product of first→second and first→third is below a
    /// threshold: below 0.00001 with zeroInTest, so near-straight turns count, and below -0.00001
    /// otherwise. Duplicate points give false.
    /// </summary>
    bool Colinier(Vector2 first, Vector2 second, Vector2 third, bool zeroInTest)
    {
        // Not Colinear if any vertices are the same.
        if (third == first || second == first)
            return false;

        Vector2 dir1 = (second - first);
        Vector2 dir2 = (third - first);

        dir1.Normalize();
        dir2.Normalize();

        double cross = Vector2.Cross(dir1, dir2);

        if (zeroInTest)
        {
            if (cross < 0.00001)
                return true;
        }
        else if (cross < -0.00001)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Inner counts as inside only if none of the three edge tests fires; with orientation true,
    /// points on or near an edge count as outside.
    /// </summary>
    private bool IsInside(Vector2 first, Vector2 second, Vector2 third, Vector2 inner, bool orientation)
    {
        if (Colinier(second, first, inner, orientation))
            return false;

        if (Colinier(third, second, inner, orientation))
            return false;

        if (Colinier(first, third, inner, orientation))
            return false;

        return true;
    }

    /// <summary>
    /// True if any other vertex falls inside the candidate triangle, which makes the triangle
    /// unusable as an ear.
    /// </summary>
    bool TestFuturePolygon(Vector2 first, Vector2 second, Vector2 third, bool pointTest)
    {
        foreach (Vector2 vert in Vertices)
        {
            if (vert != first)
                if (vert != second && vert != third && IsInside(first, second, third, vert, pointTest))
                    return true;
        }
        return false;
    }

    public void GetBounds(out float width, out float height)
    {
        GetBounds(Vertices, out width, out height);
    }

    public void GetBounds(Vector2[] input_verts, out float width, out float height)
    {
        // With an empty array nothing updates, so width and height both come out as -20000000000.
        Vector2 min = new Vector2(InfinityValue, InfinityValue);
        Vector2 max = new Vector2(-InfinityValue, -InfinityValue);

        for (int i = 0; i < input_verts.Length; i++)
        {
            if (input_verts[i].X < min.X)
                min.X = input_verts[i].X;
            if (input_verts[i].Y < min.Y)
                min.Y = input_verts[i].Y;
            if (input_verts[i].X > max.X)
                max.X = input_verts[i].X;
            if (input_verts[i].Y > max.Y)
                max.Y = input_verts[i].Y;
        }

        width = (float)(max.X - min.X);
        height = (float)(max.Y - min.Y);
    }

    public double GetArea()
    {
        return Math.Abs(GetArea(Vertices));
    }

    /// <summary>
    /// Signed area computed as a fan from vertex 0; the public GetArea() takes its absolute value.
    /// An empty array throws at index 0, and fewer than three vertices give 0.
    /// </summary>
    public double GetArea(Vector2[] input_verts)
    {
        double A = 0;

        Vector2 first = input_verts[0];

        for (int i = 1; i < input_verts.Length - 1; i++)
        {
            Vector2 second = input_verts[i];
            Vector2 third = input_verts[i + 1];

            A += Vector2.Cross((third - first), (second - first));
        }
        return A * 0.5;
    }

    public int[] Triangulate(Vector2[] in_verts, bool flip)
    {
        double area = GetArea(in_verts);
        // A negative area means the opposite winding, so the copy reverses it and position i holds
        // in_verts[n-1-i]. For example, with 4 vertices position 0 holds the last one.
        if (area < 0)
        {
            Vertices = new Vector2[in_verts.Length];
            for (int i = in_verts.Length - 1; i >= 0; i--)
            {
                Vertices[i] = in_verts[in_verts.Length - 1 - i];
            }
            head = MakeLinkedOrientated(Vertices, true);
        }
        else
        {
            Vertices = in_verts;
            head = MakeLinkedOrientated(in_verts, false);
        }

        var idxs = Triangulate(head);
        // Theorectically we can make it independent of the orientation of the verts. but here we allow it to flip it around
        // when swapped due to the area being to small.
        if (area < 0 && flip)
        {
            // Swapping the second and third index of each triangle restores the caller's winding,
            // so (0,1,2) becomes (0,2,1).
            int[] newIdx = new int[idxs.Length];
            for (int i = 0; i < idxs.Length / 3; i++)
            {
                newIdx[i * 3] = idxs[i * 3];
                newIdx[i * 3 + 1] = idxs[i * 3 + 2];
                newIdx[i * 3 + 2] = idxs[i * 3 + 1];
            }
            return newIdx;
        }

        return idxs;
    }

    /// <summary>
    /// Builds a circular singly linked ring through mid, with the last node pointing back to start.
    /// With orientation true, node i gets Index n-1-i, which undoes the reversal so emitted indices
    /// refer to the caller's array. Needs at least two vertices.
    /// </summary>
    VertexNode MakeLinkedOrientated(Vector2[] verts, bool orientation)
    {
        VertexNode start = new VertexNode();
        VertexNode last = start;
        VertexNode next = null;

        last.pos = verts[0];

        if (orientation)
            last.Index = verts.Length - 1;
        else
            last.Index = 0;


        for (int i = 1; i < verts.Length; i++)
        {
            next = new VertexNode();

            if (orientation)
                next.Index = verts.Length - i - 1;
            else
                next.Index = i;

            last.mid = next;
            next.pos = verts[i];
            last = next;
        }

        next.mid = start;


        return start;
    }

    int[] Triangulate(VertexNode input_head)
    {
        List<int> indexes = new List<int>();
        VertexNode test = input_head;

        int count = 0;

        // The cap of 100 times the vertex count stops the walk when no ear can be found. For
        // example, 10 vertices allow 1000 steps, and after 300 steps the inside test is loosened.
        while (count < 100 * Vertices.Length)
        {
            count++;

            var first = test.pos;
            var second = test.mid.pos;
            var third = test.mid.mid.pos;

            if (Colinier(first, second, third, false))
            {
                // With true, vertices near a candidate's edges no longer block it, which lets
                // polygons that are stuck finish.
                if (!TestFuturePolygon(first, second, third, count > 30 * Vertices.Length ? true : false))
                {
                    indexes.Add(test.Index);
                    indexes.Add(test.mid.Index);
                    indexes.Add(test.mid.mid.Index);

                    test.mid = test.mid.mid; // remove the middle test vertex from the polygin

                }
            }

            // Only two nodes left means every triangle has been emitted.
            if (test.mid.mid == test)
                break;

            test = test.mid;
        }
        return indexes.ToArray();
    }

    /// <summary>
    /// Start of the ring built by the most recent Triangulate call.
    /// </summary>
    private VertexNode head;
}
