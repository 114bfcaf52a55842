/*
 * Orders sort items so that items with a null Key come last and the rest follow their source's
 * Details.Order.
 */
using System.Collections.Generic;

internal struct SortKeyComparer : IComparer<SortItem>
{
    public int Compare(SortItem x, SortItem y)
    {
        // A null item compares equal to any other item.
        if (x == null || y == null)
            return 0;

        if (x.Key == null)
            return y.Key != null ? 1 : 0;

        if (y.Key == null)
            return -1;

        return x.Source.Details.Order.CompareTo(y.Source.Details.Order);
    }
}
