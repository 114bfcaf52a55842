using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

sealed class SheetBundle
{
    public string Title;
    public List<ComponentDescriptor> Items;
    public bool IsVisible;
    public bool IsLocked;
    public ComponentDescriptor Header;
    public string Notes;
}
