/*
 * Abstract tree node holding a parent link and a child list. Depth is found by walking parent
 * links to the root, and enumeration runs over a snapshot of the children. Subclasses supply
 * Accept, which takes an item list through the ContourChain alias and returns a node.
 */
using ContourChain = ItemList;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal abstract class TreeNode5 : IEnumerable
{
    internal TreeNode5 Parent;

    internal abstract TreeNode5 Accept(ContourChain chain);

    /// <summary>
    /// The constructor does not add this node to the parent's Children; the caller has to link both
    /// directions.
    /// </summary>
    public TreeNode5(TreeNode5 parent = null)
    {
        Children = new List<TreeNode5>();
        Parent = parent;
    }

    internal List<TreeNode5> Children;

    public IEnumerator GetEnumerator()
    {
        // The enumerator copies the child list, so adding or removing children during a foreach
        // does not disturb it.
        return new ChildEnumerator(Children);
    }

    public bool HasEvenDepth()
    {
        return IsEvenDepth();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int CountAncestors()
    {
        // Counts the links up to the root: 0 for a root, 1 for its child, 2 for a grandchild.
        int depth = 0;
        TreeNode5 node = Parent;

        while (node != null)
        {
            depth++;
            node = node.Parent;
        }

        return depth;
    }

    public int GetDepth()
    {
        return CountAncestors();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool IsEvenDepth()
    {
        int depth = CountAncestors();
        // Depth 0 is excluded even though it is even. A root gives false, depth 1 false, depth 2
        // true and depth 3 false.
        return depth != 0 && (depth & 1) == 0;
    }

    public int GetChildCount()
    {
        return Children.Count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ClearChildren()
    {
        // Removed children keep their Parent link, so their depth still counts from this node.
        Children.Clear();
    }

    private sealed class ChildEnumerator : IEnumerator
    {
        private readonly List<TreeNode5> items;
        /// <summary>
        /// Starts at -1, so Current throws until the first MoveNext.
        /// </summary>
        private int position = -1;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ChildEnumerator(List<TreeNode5> children)
        {
            items = new List<TreeNode5>(children);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool MoveNext()
        {
            position++;
            // Every call past the end keeps returning false.
            return position < items.Count;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Reset()
        {
            position = -1;
        }

        public object Current
        {
            get
            {
                // Throws both before the first MoveNext and after MoveNext has returned false.
                if (position < 0 || position >= items.Count)
                {
                    throw new InvalidOperationException();
                }

                return items[position];
            }
        }
    }
}
