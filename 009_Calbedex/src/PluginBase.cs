using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// A custom button of the upload window: the button that the page shows, and what it runs on the
/// files selected when it is pressed (UploadPluginBase.TryRunCommand).
/// </summary>
internal abstract class PluginBase
{
    public abstract void Execute(UploadPluginBase plugin, List<string> fileIds);

    public abstract PluginWeb_CustomButton GetButton();
}
