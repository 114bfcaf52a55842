/// <summary>
/// A named node in a hierarchy that reports a parent for a given node and whether it is root.
/// </summary>
internal interface INamedNode
{
    string GetName();
    INamedNode GetParent(INamedNode node);
    bool IsRoot();
}
