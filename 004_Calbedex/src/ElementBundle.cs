using System.Collections.Generic;
using EntryDialogs;

/// <summary>
/// A copy of this struct still shares the same Children list.
/// </summary>
public struct ElementBundle
{
    public IClientSession Element;
    public BrowserWindow Metadata;
    public List<CommandModuleBase> Children;
}
