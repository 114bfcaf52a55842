/*
 * Abstract tree node with a parent link and a child list. Depth is computed on each call by
 * walking parent links to the root, and enumeration walks a copy of the children. Subclasses
 * supply CreateChild from a PointList.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal abstract class TreeNode3 : IEnumerable
{
    internal TreeNode3? parent;
    internal List<TreeNode3> children;

    internal abstract TreeNode3 CreateChild(
        PointList points
    );

    public TreeNode3(TreeNode3? parentNode = null)
    {
        children = new List<TreeNode3>();
        parent = parentNode;
    }

    /// <summary>
    /// The enumerator copies the child list when it is created, so adding or removing children
    /// during a foreach does not change that iteration.
    /// </summary>
    public IEnumerator GetEnumerator() => new ChildEnumerator(this.children);

    public bool HasEvenDepth() => this.IsEvenNonRootDepth();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int CountAncestors()
    {
        int num = 0;
        var node = this.parent;
        while (node != null)
        {
            ++num;
            node = node.parent;
        }
        return num;
    }

    public int GetDepth() => this.CountAncestors();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool IsEvenNonRootDepth()
    {
        int num = this.CountAncestors();
        // A root, at depth 0, returns false. Depth 2 returns true, and depths 1 and 3 return
        // false.
        return num != 0 && (num & 1) == 0;
    }

    public int GetChildCount() => this.children.Count;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ClearChildren() => this.children.Clear();

    private sealed class ChildEnumerator : IEnumerator
    {
        private int index = -1;
        private readonly List<TreeNode3> items;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ChildEnumerator(List<TreeNode3> source) => this.items = new List<TreeNode3>(source);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool MoveNext() => ++this.index < this.items.Count;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Reset() => this.index = -1;

        /// <summary>
        /// Throws before the first MoveNext and after MoveNext has returned false.
        /// </summary>
        public object Current => this.index < 0 || this.index >= this.items.Count ? throw new InvalidOperationException() : this.items[this.index];
    }
}
