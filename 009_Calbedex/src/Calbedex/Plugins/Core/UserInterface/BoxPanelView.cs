using System.Windows;

namespace Calbedex.Plugins.Core.UserInterface {
	/// <summary>
	/// A panel of the add-in shown in a window of its own.
	/// </summary>
	internal interface IPanelAdapter {
		/// <summary>The window that holds the panel.</summary>
		Window parent { get; }
	}

	/// <summary>
	/// The add-in's panels, opened by tab. The comments tab is the comments web panel of the
	/// session's current project.
	/// </summary>
	internal sealed class BoxPanelView : IPanelAdapter {
		public const string TAB_COMMENTS = "comments";

		public IPanelAdapter panelAdapter => this;

		public Window parent { get; private set; }

		/// <summary>
		/// Opens the tab's panel on the session (signing in and choosing a project first when
		/// needed): the comments tab loads the comments tool on the host (its access checks, then its
		/// panel in the comments pane); the view's window is the pane's. Where no panel loads (no
		/// session, no write access or module, a facility-management project) the view keeps a
		/// window of its own under the title, not shown.
		/// </summary>
		public static BoxPanelView Open(string tab, string title, Autodesk.Revit.UI.UIApplication application) {
			BoxPanelView view = new BoxPanelView();
			RevitCommentsApplication comments = tab == TAB_COMMENTS ? WebViewPluginBase.CreateTool<RevitCommentsApplication>(new ClientServiceHost(), ConfigurableResolver.WithFallback) : null;
			if(comments != null) {
				comments.Initialize(application);
				// The panel's window is the window that holds the registry's newest context (the
				// pane's panel).
				if(comments.GetCommandRegistry().CreateContext() is DependencyObject panel) {
					view.parent = Window.GetWindow(panel);
				}
			}
			view.parent ??= new Window { Title = title };
			return view;
		}
	}
}
