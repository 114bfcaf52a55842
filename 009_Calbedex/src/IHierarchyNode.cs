using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface IHierarchyNode
{
    string GetNodeName();
    IHierarchyNode AddChild(IHierarchyNode child);
    bool HasChildren();
}
