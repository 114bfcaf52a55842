using System.Collections.Generic;

public sealed class PluginDataOptions : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    public bool EnableExport;
    public bool ShowHidden;
}
