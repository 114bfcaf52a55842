/*
 * Puts handles that have a secondary value before those without, compares two such handles by sort
 * key, and treats nulls as equal.
 */
using System.Collections.Generic;

internal struct SortKeyComparer : IComparer<ModelHandle>
{
   public int Compare(ModelHandle x, ModelHandle y)
   {
      if (x == null || y == null)
      {
         return 0;
      }
      if (x.secondary == null)
      {
         return y.secondary != null ? 1 : 0;
      }
      else if (y.secondary == null)
      {
         return -1;
      }
      return x.primary.Definition.SortKey.CompareTo(y.primary.Definition.SortKey);
   }
}
