/*
 * Float geometry helpers on el.Vertex values, which are ordered by dnp then dnq (IsBeforeOrEqual)
 * or by dnq then dnp (IsBelowOrEqual). InterpolateTriangle uses these orders and the offset
 * helpers to estimate where segments a–b and c–d cross, computing dnp and dnq independently. Each
 * pass sorts the endpoints on one axis, then blends the inner endpoints by their signed distances
 * from the other segment. TestCondition maps an integer count to a yes/no answer for each
 * CompareKind.
 */
using System;

internal static class GeometryUtil2
{
    // Static methods

    public static bool TestCondition(CompareKind kind, int value)
    {
        // EvenOdd is true for odd values, negatives included, since -3 & 1 is 1. AbsGeqTwo is true
        // when the absolute value is at least 2, so -2 and 2 pass while -1, 0 and 1 fail. Unknown
        // kinds throw.
        return kind switch
        {
            CompareKind.EvenOdd => (value & 1) == 1,
            CompareKind.NonZero => value != 0,
            CompareKind.Positive => value > 0,
            CompareKind.Negative => value < 0,
            CompareKind.AbsGeqTwo => value >= 2 || !(value > -2),
            _ => throw new Exception(StringTable.kjf(1874134467)),
        };
    }

    public static bool IsCounterClockwise(el.Vertex a, el.Vertex b, el.Vertex c)
    {
        // Computes twice the signed area of a, b, c. Collinear points give zero and count as
        // counter-clockwise.
        float area = a.dnp * (b.dnq - c.dnq) + b.dnp * (c.dnq - a.dnq) + c.dnp * (a.dnq - b.dnq);
        return area >= 0f;
    }

    public static bool IsSamePoint(el.Vertex a, el.Vertex b)
    {
        return a.dnp == b.dnp && a.dnq == b.dnq;
    }

    public static bool IsBeforeOrEqual(el.Vertex a, el.Vertex b)
    {
        return a.dnp < b.dnp
                ? true
                : a.dnp == b.dnp && a.dnq <= b.dnq;
    }

    /// <summary>
    /// With a, b, c sorted by dnp, returns b's dnq minus the dnq of line a–c at b's dnp, measured
    /// from the nearer end. Example: a=(0,0), b=(1,1), c=(2,4) gives left=right=1, so 1-4+4*0.5 =
    /// -1. Returns 0 when a and c share dnp.
    /// </summary>
    public static float InterpolateOffsetX(el.Vertex a, el.Vertex b, el.Vertex c)
    {
        float left = b.dnp - a.dnp;
        float right = c.dnp - b.dnp;
        return left + right > 0f
                ? left < right
                    ? b.dnq - a.dnq + (a.dnq - c.dnq) * (left / (left + right))
                    : b.dnq - c.dnq + (c.dnq - a.dnq) * (right / (left + right))
                : 0f;
    }

    /// <summary>
    /// Has the same sign as InterpolateOffsetX but is scaled by left+right and needs no division;
    /// the example above gives (1-4)*1+(1-0)*1 = -2.
    /// </summary>
    public static float WeightedCrossX(el.Vertex a, el.Vertex b, el.Vertex c)
    {
        float left = b.dnp - a.dnp;
        float right = c.dnp - b.dnp;
        return left + right > 0f
            ? (b.dnq - c.dnq) * left + (b.dnq - a.dnq) * right
            : 0f;
    }

    public static bool IsBelowOrEqual(el.Vertex a, el.Vertex b)
    {
        return a.dnq < b.dnq
                ? true
                : a.dnq == b.dnq && a.dnp <= b.dnp;
    }

    public static float InterpolateOffsetY(el.Vertex a, el.Vertex b, el.Vertex c)
    {
        float lower = b.dnq - a.dnq;
        float upper = c.dnq - b.dnq;
        return lower + upper > 0f
                ? lower < upper
                    ? b.dnp - a.dnp + (a.dnp - c.dnp) * (lower / (lower + upper))
                    : b.dnp - c.dnp + (c.dnp - a.dnp) * (upper / (lower + upper))
                : 0f;
    }

    public static float WeightedCrossY(el.Vertex a, el.Vertex b, el.Vertex c)
    {
        float lower = b.dnq - a.dnq;
        float upper = c.dnq - b.dnq;
        return lower + upper > 0f
            ? (b.dnp - c.dnp) * lower + (b.dnp - a.dnp) * upper
            : 0f;
    }

    public static bool IsForwardEdge(el.Edge edge)
    {
        return IsBeforeOrEqual(edge.dmo(), edge.dmi);
    }

    public static bool IsBackwardEdge(el.Edge edge)
    {
        return IsBeforeOrEqual(edge.dmi, edge.dmo());
    }

    public static float ManhattanDistance(el.Vertex a, el.Vertex b)
    {
        float distanceX = Math.Abs(a.dnp - b.dnp);
        return distanceX + Math.Abs(a.dnq - b.dnq);
    }

    /// <summary>
    /// Adds source's dml into target's, and likewise for their dmf objects.
    /// </summary>
    public static void Accumulate(el.Edge target, el.Edge source)
    {
        target.dml += source.dml;
        target.dmf.dml += source.dmf.dml;
    }

    /// <summary>
    /// Negative weights are clamped to zero. The result moves from value1 toward value2 by
    /// weight1/(weight1+weight2), so the value with the smaller weight dominates. Example
    /// (1,0,3,8): 0+8*1/4 = 2. Two zero weights give the plain average.
    /// </summary>
    public static float BlendValues(float weight1, float value1, float weight2, float value2)
    {
        weight1 = Math.Max(weight1, 0f);
        weight2 = Math.Max(weight2, 0f);
        return weight1 <= weight2
            ? weight2 != 0f
                ? value1 + (value2 - value1) * (weight1 / (weight1 + weight2))
                : (value1 + value2) / 2f
            : value2 + (value1 - value2) * (weight2 / (weight1 + weight2));
    }

    /// <summary>
    /// Swaps only the method's local parameters; the caller's arguments stay as passed.
    /// </summary>
    private static void Swap(ref el.Vertex first, ref el.Vertex second)
    {
        el.Vertex temp = first;
        first = second;
        second = temp;
    }

    public static void InterpolateTriangle(el.Vertex a, el.Vertex b, el.Vertex c, el.Vertex d, el.Vertex result)
    {
        if (!IsBeforeOrEqual(a, b))
        {
            Swap(ref a, ref b);
        }

        if (!IsBeforeOrEqual(c, d))
        {
            Swap(ref c, ref d);
        }

        if (!IsBeforeOrEqual(a, c))
        {
            Swap(ref a, ref c);
            Swap(ref b, ref d);
        }

        // After sorting, a≤b, c≤d and a≤c. If c lies past b, the dnp ranges do not overlap and the
        // midpoint of c and b is used.
        if (!IsBeforeOrEqual(c, b))
        {
            result.dnp = (c.dnp + b.dnp) / 2f;
        }
        else if (IsBeforeOrEqual(b, d))
        {
            // Here c–b is the overlap of both segments, so each end is weighted by its offset from
            // the other segment.
            float first = InterpolateOffsetX(a, c, b);
            float second = InterpolateOffsetX(c, b, d);
            // If the offsets sum to a negative value, both are negated so that BlendValues sees
            // their magnitudes.
            if (first + second < 0f)
            {
                first = -first;
                second = -second;
            }
            result.dnp = BlendValues(first, c.dnp, second, b.dnp);
        }
        else
        {
            // Here d comes before b, so c–d lies within a–b's range, and c and d are weighted by
            // their cross values against a–b.
            float first = WeightedCrossX(a, c, b);
            float second = -WeightedCrossX(a, d, b);
            if (first + second < 0f)
            {
                first = -first;
                second = -second;
            }
            result.dnp = BlendValues(first, c.dnp, second, d.dnp);
        }

        // The same procedure repeats for dnq, using the IsBelowOrEqual order and the Y helpers.
        if (!IsBelowOrEqual(a, b))
        {
            Swap(ref a, ref b);
        }

        if (!IsBelowOrEqual(c, d))
        {
            Swap(ref c, ref d);
        }

        if (!IsBelowOrEqual(a, c))
        {
            Swap(ref a, ref c);
            Swap(ref b, ref d);
        }

        if (!IsBelowOrEqual(c, b))
        {
            result.dnq = (c.dnq + b.dnq) / 2f;
        }
        else if (IsBelowOrEqual(b, d))
        {
            float first = InterpolateOffsetY(a, c, b);
            float second = InterpolateOffsetY(c, b, d);
            if (first + second < 0f)
            {
                first = -first;
                second = -second;
            }
            result.dnq = BlendValues(first, c.dnq, second, b.dnq);
        }
        else
        {
            float first = WeightedCrossY(a, c, b);
            float second = -WeightedCrossY(a, d, b);
            if (first + second < 0f)
            {
                first = -first;
                second = -second;
            }
            result.dnq = BlendValues(first, c.dnq, second, d.dnq);
        }
    }
}
