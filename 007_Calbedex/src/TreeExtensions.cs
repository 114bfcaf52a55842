/*
 * Generic recursive helpers over trees given as root sequences plus a children selector:
 * depth-first visiting, filtered flattening, node counting, maximum depth, and in-place pruning of
 * child lists. FlattenWhere is built on VisitDescendants, while the other methods recurse on their
 * own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class TreeExtensions
{
  public static List<T> FlattenWhere<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> children, Func<T, bool> predicate) where T : class
  {
    if (items == null)
      return null;
    List<T> results = new List<T>();
    // Pre-order visiting lists a parent before its matching descendants; a parent that fails
    // predicate is skipped, but its children are still visited.
    TreeExtensions.VisitDescendants<T>(items, children, item =>
    {
      if (!predicate(item))
        return;
      results.Add(item);
    }, true);
    return results;
  }

  public static void VisitDescendants<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> children, Action<T> visit, bool preOrder) where T : class
  {
    // A null sequence, including a null returned by children, ends that branch without visiting
    // anything.
    if (items == null)
      return;
    foreach (T item in items)
    {
      if (preOrder)
        visit(item);
      IEnumerable<T> childItems = children(item);
      TreeExtensions.VisitDescendants<T>(childItems, children, visit, preOrder);
      if (!preOrder)
        visit(item);
    }
  }

  public static int CountNodes<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> children, bool leavesOnly)
  {
    // Leaves count 1, and with leavesOnly false each inner node adds 1 as well. Example: a root
    // with two leaf children gives 2 with leavesOnly and 3 without. children must not return null
    // here, since Count is called on its result.
    return items.Select<T, int>(item =>
    {
      IEnumerable<T> childItems = children(item);
      return childItems.Count<T>() != 0 ? TreeExtensions.CountNodes<T>(childItems, children, leavesOnly) + (leavesOnly ? 0 : 1) : 1;
    }).Aggregate<int, int>(0, (total, count) => total + count);
  }

  public static int MaxDepth<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> children) => TreeExtensions.MaxDepthFrom<T>(items, children, 1);

  private static int MaxDepthFrom<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> children, int depth)
  {
    // A root with no children has depth 1, and a root whose child has a child gives 3. Empty items
    // return the incoming depth, because Aggregate starts from it.
    return items.Aggregate<T, int>(depth, (max, item) =>
    {
      IEnumerable<T> childItems = children(item);
      int itemDepth = childItems.Count<T>() == 0 ? depth : TreeExtensions.MaxDepthFrom<T>(childItems, children, depth + 1);
      if (max <= itemDepth)
        return itemDepth;
      return max;
    });
  }

  public static List<T> PruneTree<T>(List<T> items, Func<T, List<T>> children, Func<T, bool> predicate)
  {
    if (items == null)
      return null;
    if (items.Count == 0)
      return new List<T>();
    // Roots failing predicate are left out of the returned list, and the lists returned by
    // children are changed in place, so the caller's tree itself is pruned.
    IEnumerable<T> source = items.Where<T>(item => predicate(item));
    foreach (T item in source)
    {
      TreeExtensions.PruneChildren<T>(item, children, predicate);
    }
    return source.ToList<T>();
  }

  private static void PruneChildren<T>(T item, Func<T, List<T>> children, Func<T, bool> predicate)
  {
    List<T> childList = children(item);
    if (childList == null)
      return;
    // Iterating over a copy lets entries be removed from childList during the loop; a removed
    // child is not descended into.
    foreach (T child in new List<T>(childList))
    {
      if (!predicate(child))
      {
        int index = childList.IndexOf(child);
        childList.RemoveAt(index);
      }
      else
        TreeExtensions.PruneChildren<T>(child, children, predicate);
    }
  }
}
