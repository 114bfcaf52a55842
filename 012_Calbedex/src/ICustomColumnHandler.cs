/*
 * Receives custom columns, button handlers and a read-only flag.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ICustomColumnHandler
{
    void AddColumn(PluginWeb_CustomColumn column);
    void AddButton(ICustomButtonHandler button);
    void SetReadOnly(bool readOnly);
}
