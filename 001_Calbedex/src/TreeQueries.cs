using System;
using System.Collections.Generic;
using System.Linq;

internal static class TreeQueries
{
    /// <summary>
    /// Collects all items in a tree structure for which onAction returns true.
    /// </summary>
    /// <param name="list">The tree to collect from.</param>
    /// <param name="traverser">How to traverse the tree (how to iterate deeper into the tree).</param>
    /// <param name="onAction">The condition an item must fulfil to be collected.</param>
    /// <returns>The collected items in pre-order; null if the list is null.</returns>
    public static List<T> CollectTree<T>(IEnumerable<T> list, Func<T, IEnumerable<T>> traverser, Func<T, bool> onAction)
        where T : class
    {
        // A null root gives null rather than an empty list, so callers must check for both.
        if (list == null)
        {
            return null;
        }

        var result = new List<T>();
        void action(T item)
        {
            if (onAction(item))
            {
                result.Add(item);
            }
        }

        // Pre-order, so a parent is always collected before its children.
        VisitTree<T>(list, traverser, action, true);
        return result;
    }

    /// <summary>
    /// Performs an deep foreach on a tree structure.
    /// </summary>
    /// <param name="list">The tree to loop though.</param>
    /// <param name="traverser">How to traverse the tree (how to iterate deeper into the tree).</param>
    /// <param name="onAction">The action to perform on each list.</param>
    /// <param name="preprocessing">When to run the onAction with respect to the traverser.</param>
    public static void VisitTree<T>(IEnumerable<T> list, Func<T, IEnumerable<T>> traverser, Action<T> onAction, bool preprocessing)
        where T : class
    {
        if (list == null)
        {
            return;
        }

        foreach (var item in list)
        {
            // With preprocessing false the action runs after all descendants, giving post-order.
            if (preprocessing)
            {
                onAction(item);
            }

            // Recursion depth equals tree depth, so very deep trees can overflow the stack; a null
            // child list simply ends that branch.
            VisitTree<T>(traverser(item), traverser, onAction, preprocessing);

            if (!preprocessing)
            {
                onAction(item);
            }
        }
    }

    /// <summary>
    /// Gets the node count of a tree.
    /// </summary>
    /// <param name="list">The tree to count.</param>
    /// <param name="traverser">How to traverse the tree (how to iterate deeper into the tree).</param>
    /// <param name="countOnlyLeafs">Whether only leaf nodes are counted.</param>
    /// <returns>The node count.</returns>
    public static int CountNodes<T>(IEnumerable<T> list, Func<T, IEnumerable<T>> traverser, bool countOnlyLeafs)
    {
        var x = list.Select(item =>
        {
            var subList = traverser(item);
            // A node with no children counts as 1; an inner node adds 1 only when all nodes are
            // counted. Example: a root with two leaves gives 3, or 2 when counting only leaves.
            // The traverser must not return null here.
            return !subList.Any() ? 1 : CountNodes(subList, traverser, countOnlyLeafs) + (countOnlyLeafs ? 0 : 1);
        });
        // Sum over siblings; an empty list gives 0.
        return x.Aggregate(0, (sum, value) => sum + value);
    }

    public static int GetMaxDepth<T>(IEnumerable<T> list, Func<T, IEnumerable<T>> traverser)
    {
       // Top-level items are depth 1, so a root with one child level gives 2; an empty list also
       // gives 1.
       return GetMaxDepth(list, traverser, 1);
    }

    private static int GetMaxDepth<T>(IEnumerable<T> list, Func<T, IEnumerable<T>> traverser, int depth)
    {
        return list.Aggregate(depth, (max, item) =>
        {
            var subList = traverser(item);
            var current = !subList.Any() ? depth : GetMaxDepth(subList, traverser, depth + 1);
            return max > current ? max : current;
        });
    }

    public static List<T> PruneTree<T>(List<T> list, Func<T, List<T>> traverser, Func<T, bool> onAction)
    {
        if (list == null)
        {
            return null;
        }

        if (list.Count == 0)
        {
            return new List<T>();
        }

        // The query is deferred: onAction runs again in the loop and again in ToList, so it must
        // give the same answer each time.
        var sublist = list.Where(item => onAction(item));
        foreach (var item in sublist)
        {
            // Children are pruned in place, so the lists inside the original tree are changed.
            RemoveCondition(item, traverser, onAction);
        }

        return sublist.ToList();
    }

    private static void RemoveCondition<T>(T item, Func<T, List<T>> traverser, Func<T, bool> onAction)
    {
        var list = traverser(item);
        if (list == null)
        {
            return;
        }

        // Foreach iterator can not handle removial of item, so need copy.
        var listCopy = new List<T>(list);
        // A copy is iterated because removing from the list being enumerated would throw.
        foreach (var subitem in listCopy)
        {
            if (!onAction(subitem))
            {
                // IndexOf finds the first equal item, so with duplicates or custom equality a
                // different entry may be removed.
                int i = list.IndexOf(subitem);
                list.RemoveAt(i);
            }
            else
            {
                // Recursive
                RemoveCondition(subitem, traverser, onAction);
            }
        }
    }
}
