/*
 * Receives custom columns and view settings from a button provider, and can be enabled or
 * disabled.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IViewSettingsSink
{
    void AddCustomColumn(PluginWeb_CustomColumn column);
    void ApplyViewSettings(ICustomButtonProvider provider);
    void SetEnabled(bool enabled);
}
