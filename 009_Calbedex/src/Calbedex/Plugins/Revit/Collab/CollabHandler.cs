using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit.Collab {
	/// <summary>
	/// Opens the collaboration window of the active model: the models shared in the project, with
	/// their download. The window's files are kept beside the model (its links and local assets).
	/// </summary>
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class CollabHandler : IExternalCommand {
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
			Func<IPathResolver, IViewHost, IProjectDataService> createClient = (resolver, host) => new LocalAssetStore(resolver, host);
			// Signing in and choosing a project come first when the session has none.
			WindowPresenter collab = WebViewPluginBase.CreateTool<WindowPresenter>(new ClientServiceHost(), ConfigurableResolver.WithFallback, new RevitLinkManager(commandData.Application), createClient);
			if(collab == null) {
				return Result.Cancelled;
			}

			collab.TryLoad();
			return Result.Succeeded;
		}
	}
}
