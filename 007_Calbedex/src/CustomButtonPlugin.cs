using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class CustomButtonPlugin : ICustomButtonProvider
{
    /// <summary>
    /// Creates a client session from the level mapping values and hands it to the factory.
    /// </summary>
    /// <param name="controller">Upload controller.</param>
    /// <param name="controlStateFilepaths">Paths to all files in the control state directory.</param>
    public void StartSession(UploadControllerBase controller, List<string> controlStateFilepaths)
    {
        // The session options come from the control-state files passed in, so the whole list of
        // paths must be supplied.
        LevelMappingSync levelMappingSync = new LevelMappingSync(controller, controlStateFilepaths);
        WebViewOptions options = levelMappingSync.GetValueSource();
        // The session is created and then registered through the same factory, so both calls must
        // use that factory instance.
        IClientSession session = controller.GetFactory().SendCommands<WebViewOptions>(options);
        controller.GetFactory().Attach(session);
    }

    public PluginWeb_CustomButton GetCustomButton()
    {
        PluginWeb_CustomButton pluginWeb_CustomButton = new PluginWeb_CustomButton();
        pluginWeb_CustomButton.Id = ResourceStringLoader.LookupString(1372578131);
        pluginWeb_CustomButton.Icon = ResourceStringLoader.LookupString(1372578144);
        // Fixed priority 1 places this button against other custom buttons by sort order.
        pluginWeb_CustomButton.SortPriority = 1;
        pluginWeb_CustomButton.Name = MessageFactory.tds.ToLocalizedText();
        pluginWeb_CustomButton.Placement = ButtonPlacement.Default;
        return pluginWeb_CustomButton;
    }
}
