/*
 * Adds an upload button to the object menu and starts an upload when it is pressed. The options
 * come from a BasepointPlugin built over the controller and configuration, they are sent through
 * the controller's factory, and the session that comes back is attached to that same factory.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

internal sealed class UploadButtonPlugin : ICustomButtonProvider
{
	public static void SubmitUpload(UploadControllerBase controller, AppConfig config)
	{
		BasepointPlugin plugin = new BasepointPlugin(controller, config);
		WebViewOptions options = plugin.GetValueSource();
		IClientSession session = controller.GetFactory().SendCommands(options);
		controller.GetFactory().Attach(session);
	}

	public void HandleCustomButton(UploadControllerBase controller, List<string> selection)
	{
		// The selected items are not used; the configuration comes from the controller's current
		// session.
		SubmitUpload(controller, controller.GetSession2().uyz);
	}

	public PluginWeb_CustomButton GetCustomButton()
	{
		return new PluginWeb_CustomButton
		{
			Id = ResourceStringLoader.LookupString(1372581383),
			Name = MessageFactory.Resources2.ToLocalizedText(),
			Icon = ResourceStringLoader.LookupString(1372578303),
			Placement = ButtonPlacement.ObjectMenu,
			SortPriority = 5
		};
	}
}
