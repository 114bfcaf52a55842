/// <summary>
/// Hierarchy node with a key, a root check, and a way to combine it with another node.
/// </summary>
internal interface IHierarchyNode
{
    string GetKey();

    IHierarchyNode Combine(IHierarchyNode p0);

    bool IsRoot();
}
