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
		/// needed) in a window with the given title. Without a session the view has no window.
		/// </summary>
		public static BoxPanelView Open(string tab, string title) {
			BoxPanelView view = new BoxPanelView();
			if(tab != TAB_COMMENTS) {
				return view;
			}

			RevitCommentsApplication comments = WebViewPluginBase.CreateTool<RevitCommentsApplication>(new ClientServiceHost(), ConfigurableResolver.WithFallback);
			if(comments == null) {
				return view;
			}

			comments.ShowCommentPanel();
			// The panel's window is the registry's newest context.
			view.parent = comments.GetCommandRegistry().CreateContext() as Window;
			if(view.parent != null) {
				view.parent.Title = title;
			}
			return view;
		}
	}
}
