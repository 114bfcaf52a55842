/*
 * Tree node holding a ratio and an optional FormattedList. Accept adds a child that inherits the
 * ratio and whose source comes from MathHelpers.ToDecimalPath with factor 1/ratio. TotalWeight
 * adds MathHelpers.Area over this node and all its descendants.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class WeightedNode : TreeNode
{
    private double _ratio;
    private FormattedList _source;

    public WeightedNode(WeightedNode parent = null) : base(parent)
    {
    }

    internal double GetRatio()
    {
        return _ratio;
    }

    internal void SetRatio(double ratio)
    {
        _ratio = ratio;
    }

    public FormattedList GetSource()
    {
        return _source;
    }

    private void SetSource(FormattedList source)
    {
        _source = source;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal override TreeNode Accept(ItemList items)
    {
        WeightedNode node = new WeightedNode(this);
        node.SetRatio(GetRatio());
        // This is double division, so a ratio of 0 gives an infinite factor instead of an
        // exception; a ratio of 4 gives 0.25.
        node.SetSource(MathHelpers.ToDecimalPath(items, 1d / GetRatio()));
        children.Add(node);
        return node;
    }

    public WeightedNode this[int index]
    {
        get
        {
            if (index < 0 || index >= children.Count)
            {
                throw new InvalidOperationException();
            }
            return (WeightedNode)children[index];
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double TotalWeight()
    {
        // A node without a source, such as a constructor-built root, adds 0.
        double total = GetSource() == null ? 0d : MathHelpers.Area(GetSource());
        foreach (WeightedNode child in children)
        {
            total += child.TotalWeight();
        }
        return total;
    }
}
