using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
	/// <summary>
	/// Enables the comments command for a non-family document with an active view, once the
	/// comments app has its controlled application, and only while the dockable pane is hidden.
	/// </summary>
	public class BoxCommentsAvailability : IExternalCommandAvailability
	{
		public const string CLASS_NAME = "Calbedex.Plugins.Revit.BoxCommentsAvailability";

		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			if (applicationData.ActiveUIDocument?.ActiveView?.Document == null)
			{
				return false;
			}
			if (applicationData.ActiveUIDocument.ActiveView.Document.IsFamilyDocument
			     || RevitCommentsApp.ControlledApplication == null)
			{
				return false;
			}

			// If looking up or querying the pane throws, the command stays available.
			try
			{
				var isWindowShown = !RevitCommentsApp.ControlledApplication.GetDockablePane(RevitCommentsApp.PaneId).IsShown();
				return isWindowShown;
			}
			catch { }

			return true;
		}
	}
}
