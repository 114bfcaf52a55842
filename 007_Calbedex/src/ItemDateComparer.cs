/*
 * Orders Binding2 items: one with a null Fallback sorts after one that has a Fallback. Pairs that
 * both have a Fallback compare by Source.kqv.ndt, and null arguments compare equal.
 */
using System.Collections.Generic;

internal struct ItemDateComparer : IComparer<Binding2>
{
    public int Compare(Binding2 first, Binding2 second)
    {
        if (first == null || second == null)
        {
            return 0;
        }

        if (first.Fallback == null)
        {
            return second.Fallback != null ? 1 : 0;
        }

        if (second.Fallback == null)
        {
            return -1;
        }

        return first.Source.kqv.ndt.CompareTo(second.Source.kqv.ndt);
    }
}
