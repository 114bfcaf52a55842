namespace Calbedex.Plugins.Revit
{
	/// <summary>
	/// The Revit commands' display texts. It derives from the add-in's texts, so code in this
	/// namespace reaches both through Resources.
	/// </summary>
	public class Resources : Calbedex.Resources
	{
		public static string ViewCommentFailWrongEnvironment => "Comments are not available in this environment.";

		public static string ViewCommentFailFunctional => "Comments need Windows 10 or newer.";

		public static string DockablePaneTitleComments => "Comments";
	}
}
