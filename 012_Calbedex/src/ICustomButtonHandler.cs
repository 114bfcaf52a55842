/*
 * Supplies a custom web button and handles its click with the upload context and selected strings.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ICustomButtonHandler
{
    PluginWeb_CustomButton GetButton();
    void OnClick(UploadContext context, List<string> selection);
}
