/*
 * Carries optional preview bytes; Data stays null until a caller assigns it.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_FilePreview
{
    #region private variables
    private byte[]? data;
    #endregion

    #region public properties
    public byte[]? Data { get => data; set => data = value; }
    #endregion
}
