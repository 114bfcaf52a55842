using System.Collections.Generic;

/// <summary>
/// A node of the type tree that the page-client code generator writes out.
/// </summary>
internal interface INode
{
    string GetName();

    IReadOnlyList<string> GetTags();

    INode GetParent();

    INode GetOwner();

    bool IsEnabled();
}
