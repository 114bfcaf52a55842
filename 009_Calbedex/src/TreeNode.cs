/*
 * Abstract tree node with a parent link and a list of children. Subclasses supply Accept. Depth
 * and level parity are computed by walking parent links up to the root. Enumeration runs over a
 * copy of the child list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
internal abstract class TreeNode : IEnumerable
{
    internal TreeNode? parent;
    internal abstract TreeNode Accept(ItemList items);
    public TreeNode(TreeNode? parent = null)
    {
        children = new List<TreeNode>();
        this.parent = parent;
    }
    internal List<TreeNode> children;
    /// <summary>
    /// NodeEnumerator copies the children when it is created, so adding or removing children during
    /// a loop does not affect that loop.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return new NodeEnumerator(children);
    }
    /// <summary>
    /// True only for non-root nodes at an even depth.
    /// </summary>
    public bool CheckEvenLevel()
    {
        return IsEvenLevel();
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int CountAncestors()
    {
        int count = 0;
        TreeNode? current = parent;
        while (current != null)
        {
            count++;
            current = current.parent;
        }
        return count;
    }
    public int GetDepth()
    {
        return CountAncestors();
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool IsEvenLevel()
    {
        int depth = CountAncestors();
        // The root, at depth 0, is excluded. Depth 2 gives 2 & 1 = 0, so it is even; depth 3 is
        // not.
        return depth != 0 && (depth & 1) == 0;
    }
    public int GetChildCount()
    {
        return children.Count;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ClearChildren()
    {
        children.Clear();
    }
    private sealed class NodeEnumerator : IEnumerator
    {
        private readonly List<TreeNode> m_items;
        /// <summary>
        /// -1 places the enumerator before the first element, so MoveNext must be called before
        /// Current.
        /// </summary>
        private int m_index = -1;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public NodeEnumerator(List<TreeNode> items)
        {
            m_items = new List<TreeNode>(items);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool MoveNext()
        {
            m_index++;
            return m_index < m_items.Count;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Reset()
        {
            m_index = -1;
        }
        public object Current
        {
            get
            {
                // Current throws before the first MoveNext and after MoveNext has returned false.
                if (m_index < 0 || m_index >= m_items.Count)
                {
                    throw new InvalidOperationException();
                }
                return m_items[m_index];
            }
        }
    }
}
