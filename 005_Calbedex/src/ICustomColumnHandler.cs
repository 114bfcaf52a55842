/*
 * Registers custom columns and button hosts, and turns custom columns on or off with one flag.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ICustomColumnHandler
{
    void AddCustomColumn(PluginWeb_CustomColumn column);
    void AddCustomButton(ICustomButtonHost host);
    void SetCustomColumnsEnabled(bool enabled);
}
