/*
 * Supplies a plugin button and, when it is pressed, opens a web view that DisciplineSyncHandler
 * builds through the app's factory, refreshing the client after the view closes.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class PluginButtonHandler : ICustomButtonProvider
{
    public void HandleCustomButton(UploadControllerBase app, List<string> arguments)
    {
        var handler = new DisciplineSyncHandler(app);
        WebViewOptions options = handler.GetValueSource();
        // The close callback is set on the options before they are sent.
        options.SetOnClosed(app.SendClientRefresh);
        // The session that SendCommands returns is then attached to the same factory.
        IClientSession session = app.GetFactory().SendCommands<WebViewOptions>(options);
        app.GetFactory().Attach(session);
    }
    public PluginWeb_CustomButton GetCustomButton()
    {
        var button = new PluginWeb_CustomButton();
        button.Id = ResourceStringLoader.LookupString(1372578245);
        button.Icon = ResourceStringLoader.LookupString(1372578237);
        button.Name = MessageFactory.tdr.ToLocalizedText();
        button.Placement = ButtonPlacement.ClientInfo;
        button.SortPriority = 3;
        return button;
    }
}
