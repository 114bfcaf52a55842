/*
 * Supplies predicates and interpolation helpers over Mesh vertices and edges: a winding-rule test,
 * an orientation sign, X-first and Y-first point orders, edge-direction tests and winding merges.
 * InterpolateMonotone ties the numeric helpers together, sorting two segments, picking a case from
 * their overlap, weighing endpoints and mixing them with BlendEndpoints, first along X and then
 * along Y.
 */
using System;

internal static class MonotoneInterpolation {
    /// <summary>
    /// For Odd, -3 &amp; 1 is 1 in two's complement, so negative odd counts are inside too; a mode
    /// not listed throws.
    /// </summary>
    public static bool MatchesCondition(RenderMode mode, int winding) {
        switch (mode) {
        case RenderMode.Odd:
            return (winding & 1) == 1;
        case RenderMode.NonZero:
            return winding != 0;
        case RenderMode.Positive:
            return winding > 0;
        case RenderMode.Negative:
            return winding < 0;
        case RenderMode.AbsGeqTwo:
            return winding >= 2 || winding <= -2;
        default:
            throw new Exception(ResourceStringLoader.LookupString(1372517228));
        }
    }

    /// <summary>
    /// This is twice the signed triangle area; for (0,0), (1,0), (0,1) it is 1. Collinear points
    /// give 0, which also returns true.
    /// </summary>
    public static bool IsCounterClockwise(Mesh.Vertex first, Mesh.Vertex second, Mesh.Vertex third) {
        return first.X * (second.Y - third.Y) + second.X * (third.Y - first.Y) + third.X * (first.Y - second.Y) >= 0f;
    }

    public static bool IsSamePoint(Mesh.Vertex first, Mesh.Vertex second) {
        if (first.X != second.X) {
            return false;
        }
        return first.Y == second.Y;
    }

    /// <summary>
    /// Equal points count as less, so callers swap only when the first point is strictly greater.
    /// </summary>
    public static bool IsPointLess(Mesh.Vertex first, Mesh.Vertex second) {
        if (first.X < second.X) {
            return true;
        }
        if (first.X != second.X) {
            return false;
        }
        return first.Y <= second.Y;
    }

    /// <summary>
    /// Gives the vertical offset of middle from the chord between upper and lower, interpolating
    /// from the end on the shorter side. Example: (0,0), (1,2), (3,0) has gaps 1 and 2, giving 2 +
    /// 0·(1/3) = 2; a gap sum of zero or less gives 0.
    /// </summary>
    public static float ComputeSecantBlend(Mesh.Vertex upper, Mesh.Vertex middle, Mesh.Vertex lower) {
        float gapLeft = middle.X - upper.X;
        float gapRight = lower.X - middle.X;
        if (gapLeft + gapRight > 0f) {
            if (gapLeft < gapRight) {
                return middle.Y - upper.Y + (upper.Y - lower.Y) * (gapLeft / (gapLeft + gapRight));
            }
            return middle.Y - lower.Y + (lower.Y - upper.Y) * (gapRight / (gapLeft + gapRight));
        }
        return 0f;
    }

    /// <summary>
    /// Has the same sign as ComputeSecantBlend, scaled by the gap sum and without division: (0,0),
    /// (1,2), (3,0) gives 2·1 + 2·2 = 6, which is 2 × 3.
    /// </summary>
    public static float ComputeWeightedSlope(Mesh.Vertex upper, Mesh.Vertex middle, Mesh.Vertex lower) {
        float gapLeft = middle.X - upper.X;
        float gapRight = lower.X - middle.X;
        if (gapLeft + gapRight > 0f) {
            return (middle.Y - lower.Y) * gapLeft + (middle.Y - upper.Y) * gapRight;
        }
        return 0f;
    }

    public static bool IsPointLessByY(Mesh.Vertex first, Mesh.Vertex second) {
        if (first.Y < second.Y) {
            return true;
        }
        if (first.Y != second.Y) {
            return false;
        }
        return first.X <= second.X;
    }

    public static float ComputeSecantBlendY(Mesh.Vertex upper, Mesh.Vertex middle, Mesh.Vertex lower) {
        float gapLeft = middle.Y - upper.Y;
        float gapRight = lower.Y - middle.Y;
        if (gapLeft + gapRight > 0f) {
            if (gapLeft < gapRight) {
                return middle.X - upper.X + (upper.X - lower.X) * (gapLeft / (gapLeft + gapRight));
            }
            return middle.X - lower.X + (lower.X - upper.X) * (gapRight / (gapLeft + gapRight));
        }
        return 0f;
    }

    public static float ComputeWeightedSlopeY(Mesh.Vertex upper, Mesh.Vertex middle, Mesh.Vertex lower) {
        float gapLeft = middle.Y - upper.Y;
        float gapRight = lower.Y - middle.Y;
        if (gapLeft + gapRight > 0f) {
            return (middle.X - lower.X) * gapLeft + (middle.X - upper.X) * gapRight;
        }
        return 0f;
    }

    /// <summary>
    /// True when the destination sorts at or before the origin; IsEndBeforeStart tests the reverse
    /// pair, so both hold for coincident endpoints.
    /// </summary>
    public static bool IsStartBeforeEnd(Mesh.Edge edge) {
        return IsPointLess(edge.GetDestination(), edge.Origin);
    }

    public static bool IsEndBeforeStart(Mesh.Edge edge) {
        return IsPointLess(edge.Origin, edge.GetDestination());
    }

    public static float ManhattanDistance(Mesh.Vertex first, Mesh.Vertex second) {
        return Math.Abs(first.X - second.X) + Math.Abs(first.Y - second.Y);
    }

    /// <summary>
    /// Each half-edge's count goes into the matching target half-edge: source into target, and the
    /// source twin into the target twin.
    /// </summary>
    public static void MergeTotals(Mesh.Edge target, Mesh.Edge source) {
        target.Winding += source.Winding;
        target.Twin.Winding += source.Twin.Winding;
    }

    /// <summary>
    /// Each value is weighted by the other's weight: valueA + (valueB − valueA)·wA/(wA+wB).
    /// Example: wA 1, A 0, wB 3, B 10 gives 2.5, nearer A. Negative weights clamp to zero, and when
    /// both weights are zero the midpoint is returned.
    /// </summary>
    public static float BlendEndpoints(float weightA, float valueA, float weightB, float valueB) {
        if (weightA < 0f) {
            weightA = 0f;
        }
        if (weightB < 0f) {
            weightB = 0f;
        }
        if (!(weightA <= weightB)) {
            return valueB + (valueA - valueB) * (weightB / (weightA + weightB));
        }
        if (weightB != 0f) {
            return valueA + (valueB - valueA) * (weightA / (weightA + weightB));
        }
        return (valueA + valueB) / 2f;
    }

    private static void Swap(ref Mesh.Vertex first, ref Mesh.Vertex second) {
        Mesh.Vertex temp = first;
        first = second;
        second = temp;
    }

    /// <summary>
    /// Writes an estimate of where the two segments meet into result; the swaps reorder only the
    /// local parameters.
    /// </summary>
    public static void InterpolateMonotone(Mesh.Vertex origin1, Mesh.Vertex destination1, Mesh.Vertex origin2, Mesh.Vertex destination2, Mesh.Vertex result) {
        if (!IsPointLess(origin1, destination1)) {
            Swap(ref origin1, ref destination1);
        }
        if (!IsPointLess(origin2, destination2)) {
            Swap(ref origin2, ref destination2);
        }
        if (!IsPointLess(origin1, origin2)) {
            Swap(ref origin1, ref origin2);
            Swap(ref destination1, ref destination2);
        }
        // Segment 2 starts after segment 1 ends, so the midpoint of the gap is used.
        if (!IsPointLess(origin2, destination1)) {
            result.X = (origin2.X + destination1.X) / 2f;
        } else if (IsPointLess(destination1, destination2)) {
            float blendA = ComputeSecantBlend(origin1, origin2, destination1);
            float blendB = ComputeSecantBlend(origin2, destination1, destination2);
            // Flipping both signs makes the sum non-negative; any weight still negative is clamped
            // in BlendEndpoints.
            if (blendA + blendB < 0f) {
                blendA = -blendA;
                blendB = -blendB;
            }
            result.X = BlendEndpoints(blendA, origin2.X, blendB, destination1.X);
        } else {
            float slopeA = ComputeWeightedSlope(origin1, origin2, destination1);
            float slopeB = -ComputeWeightedSlope(origin1, destination2, destination1);
            if (slopeA + slopeB < 0f) {
                slopeA = -slopeA;
                slopeB = -slopeB;
            }
            result.X = BlendEndpoints(slopeA, origin2.X, slopeB, destination2.X);
        }
        // Y repeats the three cases with the Y-first order, starting from the ordering left by the
        // X pass.
        if (!IsPointLessByY(origin1, destination1)) {
            Swap(ref origin1, ref destination1);
        }
        if (!IsPointLessByY(origin2, destination2)) {
            Swap(ref origin2, ref destination2);
        }
        if (!IsPointLessByY(origin1, origin2)) {
            Swap(ref origin1, ref origin2);
            Swap(ref destination1, ref destination2);
        }
        if (!IsPointLessByY(origin2, destination1)) {
            result.Y = (origin2.Y + destination1.Y) / 2f;
            return;
        }
        if (IsPointLessByY(destination1, destination2)) {
            float blendA = ComputeSecantBlendY(origin1, origin2, destination1);
            float blendB = ComputeSecantBlendY(origin2, destination1, destination2);
            if (blendA + blendB < 0f) {
                blendA = -blendA;
                blendB = -blendB;
            }
            result.Y = BlendEndpoints(blendA, origin2.Y, blendB, destination1.Y);
            return;
        }
        float slopeC = ComputeWeightedSlopeY(origin1, origin2, destination1);
        float slopeD = -ComputeWeightedSlopeY(origin1, destination2, destination1);
        if (slopeC + slopeD < 0f) {
            slopeC = -slopeC;
            slopeD = -slopeD;
        }
        result.Y = BlendEndpoints(slopeC, origin2.Y, slopeD, destination2.Y);
    }
}
