/*
 * Sorts contours largest bounding-box area first by swapping the comparison operands.
 */
using System.Collections.Generic;

internal struct NzdDescendingComparer : IComparer<Contour>
{
    public int Compare(Contour a, Contour b)
    {
        return b.Geometry.Bounds.Area.CompareTo(a.Geometry.Bounds.Area);
    }
}
