/*
 * Describes a plugin web button and, when it is pressed, hands the selected file paths to the
 * upload controller's SyncFromSession.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class CustomButtonProvider : ICustomButtonProvider
{
    public void HandleCustomButton(UploadControllerBase commandParameters, List<string> selectedFilePaths)
    {
        commandParameters.SyncFromSession(selectedFilePaths);
    }

    public PluginWeb_CustomButton GetCustomButton()
    {
        PluginWeb_CustomButton pluginWeb_CustomButton = new PluginWeb_CustomButton();
        // Id and Icon are resource strings looked up by numeric key, and the name is turned into
        // localized text.
        pluginWeb_CustomButton.Id = ResourceStringLoader.LookupString(1372578284);
        pluginWeb_CustomButton.Name = MessageFactory.tfz.ToLocalizedText();
        pluginWeb_CustomButton.Placement = ButtonPlacement.jw;
        pluginWeb_CustomButton.Icon = ResourceStringLoader.LookupString(1372583873);
        pluginWeb_CustomButton.SortPriority = 10;
        return pluginWeb_CustomButton;
    }
}
