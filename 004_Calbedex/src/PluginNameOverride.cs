/// <summary>
/// Supplies the plugin name by looking up a fixed string table entry.
/// </summary>
internal sealed class PluginNameOverride : PluginNameBase
{
    public override string PluginName => StringTable.Get(-1170401605);
}
