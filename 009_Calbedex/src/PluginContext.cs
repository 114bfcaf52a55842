using System.Collections.Generic;

public struct PluginContext
{
    public IPluginContext Context;
    public RenderOptions Settings;
    public List<PluginCommands> Commands;
}
