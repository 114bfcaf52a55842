using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IHierarchyNode
{
    string GetNodeName();
    /// <summary>
    /// Returns an IHierarchyNode, so calls can be chained.
    /// </summary>
    IHierarchyNode Attach(IHierarchyNode node);
    bool IsRoot();
}
