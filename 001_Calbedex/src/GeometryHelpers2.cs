/*
 * Runs planar tests and interpolation over the centroidX and centroidY fields of mesh faces,
 * treating each face as a point. Two orderings compare points by centroidX then centroidY, or the
 * reverse. The offset and weight helpers measure how far a middle point lies off the line through
 * two others, and ComputeInterpolatedPoint combines them with BlendByWeights to estimate where two
 * segments meet, writing the estimate into a result face.
 */
using System;

internal static class GeometryHelpers2
{
    /// <summary>
    /// Q1 tests the lowest bit, Q2 any nonzero value, and Q3 and Q4 the sign. OnEdge needs an
    /// absolute value of at least 2, so -2 and 3 pass but -1 does not; other kinds throw.
    /// </summary>
    public static bool EvaluateCondition(FontKind quad, int flag)
    {
        switch (quad)
        {
            case FontKind.Q1:
                return (flag & 1) == 1;
            case FontKind.Q2:
                return flag != 0;
            case FontKind.Q3:
                return flag > 0;
            case FontKind.Q4:
                return flag < 0;
            case FontKind.OnEdge:
                return flag >= 2 || !(flag > -2);
        }
        throw new Exception("isInside");
    }

    public static bool IsPointInTriangle(HalfEdgeMesh.Face O, HalfEdgeMesh.Face A, HalfEdgeMesh.Face B)
    {
        // The sum is twice the signed area of triangle O, A, B, so collinear points also return
        // true; O (0,0), A (1,0), B (0,1) gives 1.
        return O.centroidX * (A.centroidY - B.centroidY) + A.centroidX * (B.centroidY - O.centroidY) + B.centroidX * (O.centroidY - A.centroidY) >= 0f;
    }

    public static bool HaveSameYZ(HalfEdgeMesh.Face A, HalfEdgeMesh.Face B)
    {
        if (A.centroidX == B.centroidX && A.centroidY == B.centroidY)
            return true;
        return false;
    }

    public static bool IsBeforeYThenZ(HalfEdgeMesh.Face A, HalfEdgeMesh.Face B)
    {
        if (A.centroidX == B.centroidX)
            return A.centroidY <= B.centroidY;
        return A.centroidX < B.centroidX;
    }

    /// <summary>
    /// With a, b, c ordered by centroidX, returns how far b.centroidY exceeds the line from a to c
    /// at b's centroidX, interpolating from the nearer end; a (0,0), b (1,2), c (3,0) gives 2. A
    /// zero or negative span returns 0.
    /// </summary>
    public static float InterpolateZAtY(HalfEdgeMesh.Face a, HalfEdgeMesh.Face b, HalfEdgeMesh.Face c)
    {
        float d1 = b.centroidX - a.centroidX;
        float d2 = c.centroidX - b.centroidX;
        if (d1 + d2 > 0f)
        {
            if (d1 < d2)
                return b.centroidY - a.centroidY + (a.centroidY - c.centroidY) * (d1 / (d1 + d2));
            return b.centroidY - c.centroidY + (c.centroidY - a.centroidY) * (d2 / (d1 + d2));
        }
        return 0f;
    }

    /// <summary>
    /// Same offset as InterpolateZAtY scaled by d1 + d2, so no division is made; the example there
    /// gives 2 × 1 + 2 × 2 = 6.
    /// </summary>
    public static float ComputeWeightY(HalfEdgeMesh.Face a, HalfEdgeMesh.Face b, HalfEdgeMesh.Face c)
    {
        float d1 = b.centroidX - a.centroidX;
        float d2 = c.centroidX - b.centroidX;
        if (d1 + d2 > 0f)
            return (b.centroidY - c.centroidY) * d1 + (b.centroidY - a.centroidY) * d2;
        return 0f;
    }

    public static bool IsBeforeZThenY(HalfEdgeMesh.Face A, HalfEdgeMesh.Face B)
    {
        if (A.centroidY == B.centroidY)
            return A.centroidX <= B.centroidX;
        return A.centroidY < B.centroidY;
    }

    public static float InterpolateYAtZ(HalfEdgeMesh.Face a, HalfEdgeMesh.Face b, HalfEdgeMesh.Face c)
    {
        float d1 = b.centroidY - a.centroidY;
        float d2 = c.centroidY - b.centroidY;
        if (d1 + d2 > 0f)
        {
            if (d1 < d2)
                return b.centroidX - a.centroidX + (a.centroidX - c.centroidX) * (d1 / (d1 + d2));
            return b.centroidX - c.centroidX + (c.centroidX - a.centroidX) * (d2 / (d1 + d2));
        }
        return 0f;
    }

    public static float ComputeWeightZ(HalfEdgeMesh.Face a, HalfEdgeMesh.Face b, HalfEdgeMesh.Face c)
    {
        float d1 = b.centroidY - a.centroidY;
        float d2 = c.centroidY - b.centroidY;
        if (d1 + d2 > 0f)
            return (b.centroidX - c.centroidX) * d1 + (b.centroidX - a.centroidX) * d2;
        return 0f;
    }

    public static bool IsOrdered(HalfEdgeMesh.HalfEdge edge)
    {
        return IsBeforeYThenZ(edge.GetFace(), edge.face);
    }

    public static bool IsOrderedReversed(HalfEdgeMesh.HalfEdge edge)
    {
        return IsBeforeYThenZ(edge.face, edge.GetFace());
    }

    public static float ManhattanDistance(HalfEdgeMesh.Face a, HalfEdgeMesh.Face b)
    {
        return Math.Abs(a.centroidX - b.centroidX) + Math.Abs(a.centroidY - b.centroidY);
    }

    public static void Accumulate(HalfEdgeMesh.HalfEdge a, HalfEdgeMesh.HalfEdge b)
    {
        a.flags += b.flags;
        a.link.flags += b.link.flags;
    }

    /// <summary>
    /// Returns (a·b + c·p) / (p + b) after clamping negative weights to 0, so a is weighted by b
    /// and c by p; p 1, a 0, b 3, c 4 gives 1. Each branch starts from the value with the larger
    /// weight, and two zero weights give the midpoint.
    /// </summary>
    public static float BlendByWeights(float p, float a, float b, float c)
    {
        if (p < 0)
            p = 0;
        if (b < 0)
            b = 0;

        if (!(p <= b))
            return c + ((a - c) * (b / (p + b)));

        if (b != 0)
            return a + ((c - a) * (p / (p + b)));

        // both p and b == 0
        return (a + c) / 2;
    }

    private static void Swap(ref HalfEdgeMesh.Face x, ref HalfEdgeMesh.Face y)
    {
        var t = x;
        x = y;
        y = t;
    }

    /// <summary>
    /// The swaps reorder only the local parameters, putting each segment's points in centroidX
    /// order with p starting first. If q1 does not come before p2, their midpoint is used. On
    /// partial overlap, the offsets of q1 and p2 from the opposite segment weight them, and if q
    /// lies within p's span, q1's and q2's offsets from p weight them. Weights are negated together
    /// when their sum is negative, since BlendByWeights clamps negatives to 0. The second half
    /// repeats all of this with centroidY as the primary key.
    /// </summary>
    public static void ComputeInterpolatedPoint(HalfEdgeMesh.Face p1, HalfEdgeMesh.Face p2, HalfEdgeMesh.Face q1, HalfEdgeMesh.Face q2, HalfEdgeMesh.Face result)
    {
        if (!IsBeforeYThenZ(p1, p2))
            Swap(ref p1, ref p2);
        if (!IsBeforeYThenZ(q1, q2))
            Swap(ref q1, ref q2);
        if (!IsBeforeYThenZ(p1, q1))
        {
            Swap(ref p1, ref q1);
            Swap(ref p2, ref q2);
        }

        if (!IsBeforeYThenZ(q1, p2))
        {
            result.centroidX = (q1.centroidX + p2.centroidX) / 2f;
        }
        else if (IsBeforeYThenZ(p2, q2))
        {
            float w1 = InterpolateZAtY(p1, q1, p2);
            float w2 = InterpolateZAtY(q1, p2, q2);
            if (w1 + w2 < 0f)
            {
                w1 = -w1;
                w2 = -w2;
            }
            result.centroidX = BlendByWeights(w1, q1.centroidX, w2, p2.centroidX);
        }
        else
        {
            float w1 = ComputeWeightY(p1, q1, p2);
            float w2 = -ComputeWeightY(p1, q2, p2);
            if (w1 + w2 < 0f)
            {
                w1 = -w1;
                w2 = -w2;
            }
            result.centroidX = BlendByWeights(w1, q1.centroidX, w2, q2.centroidX);
        }

        if (!IsBeforeZThenY(p1, p2))
            Swap(ref p1, ref p2);
        if (!IsBeforeZThenY(q1, q2))
            Swap(ref q1, ref q2);
        if (!IsBeforeZThenY(p1, q1))
        {
            Swap(ref p1, ref q1);
            Swap(ref p2, ref q2);
        }

        if (!IsBeforeZThenY(q1, p2))
        {
            result.centroidY = (q1.centroidY + p2.centroidY) / 2f;
        }
        else if (IsBeforeZThenY(p2, q2))
        {
            float w1 = InterpolateYAtZ(p1, q1, p2);
            float w2 = InterpolateYAtZ(q1, p2, q2);
            if (w1 + w2 < 0f)
            {
                w1 = -w1;
                w2 = -w2;
            }
            result.centroidY = BlendByWeights(w1, q1.centroidY, w2, p2.centroidY);
        }
        else
        {
            float w1 = ComputeWeightZ(p1, q1, p2);
            float w2 = -ComputeWeightZ(p1, q2, p2);
            if (w1 + w2 < 0f)
            {
                w1 = -w1;
                w2 = -w2;
            }
            result.centroidY = BlendByWeights(w1, q1.centroidY, w2, q2.centroidY);
        }
    }
}
