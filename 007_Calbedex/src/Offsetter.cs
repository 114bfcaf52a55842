/*
 * Builds a tree whose nodes each carry a ContourChain, where Accept creates a child holding the
 * given chain, appends it to Children and returns it. The indexer and GetChild give identical
 * bounds-checked access to children, and TotalWeight recursively sums ContourMeasure.Measure over
 * the whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class TreeNode2 : TreeNode5 {
    private ContourChain data;
    public ContourChain GetData() {
        ContourChain result = this.data;
        return result;
    }
    private void SetData(ContourChain value) {
        data = value;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal override TreeNode5 Accept(ContourChain value) {
        // Accept returns the new child, not this node, so a chain of Accept calls builds a path
        // downward.
        TreeNode5 instance = new TreeNode2(this);
        (instance as TreeNode2).SetData(value);
        Children.Add(instance);
        return instance;
    }
    [System.Runtime.CompilerServices.IndexerName("item")]
    public TreeNode2 this[int index] {
        get {
            // Out-of-range indexes throw InvalidOperationException; with three children, index 3
            // or -1 throws.
            if (index < 0) {
                throw new System.InvalidOperationException();
            }
            if (index >= Children.Count) {
                throw new System.InvalidOperationException();
            }
            return (TreeNode2)Children[index];
        }
    }
    public TreeNode2 GetChild(int index) {
        if (index < 0) {
            throw new System.InvalidOperationException();
        }
        if (index >= Children.Count) {
            throw new System.InvalidOperationException();
        }
        return (TreeNode2)Children[index];
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public double TotalWeight() {
        // A node with null data adds zero but still sums its children, so a node measuring 2 with
        // children measuring 1 and 3 totals 6.
        double result = GetData() == null ? 0d : ContourMeasure.Measure(GetData());
        foreach (TreeNode2 child in Children) {
            result += child.TotalWeight();
        }
        return result;
    }
}


