/*
 * Node data with level, parent link, two child elements, payload, owner, rectangle tag, mark flag,
 * index list and a sequence created at construction.
 */
using System.Collections.Generic;

[Version(2)]
[Payload(0)]
internal sealed class TreeNode4
{
    public int Level;
    public TreeNode4 Parent;
    public ModelElement LeftChild;
    public ModelElement RightChild;
    public Node Payload;
    public TreeNode5 Owner;
    public LongRect Tag;
    public bool IsMarked;
    public List<int> Indexes;

    [Payload(1)]
    public ContourChain Sequence = new ContourChain(0);
}
