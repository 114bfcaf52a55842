/// <summary>
/// Receives custom columns and button providers, and can be switched on or off as a whole.
/// </summary>
internal interface IColumnSink {
    void AddColumn(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn column);
    void AddButtonProvider(ICustomButtonProvider provider);
    void SetEnabled(bool enabled);
}
