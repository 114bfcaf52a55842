/*
 * Enables the comments button only when the active view has a document, that document is not a
 * family document, the comments application is available and the comments pane is not already
 * shown. If reading the pane throws, the button stays enabled.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit {
	public class BoxCommentsAvailability : IExternalCommandAvailability {
		public const string CLASS_NAME = "Calbedex.Plugins.Revit.BoxCommentsAvailability";

		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) {
			if(applicationData.ActiveUIDocument?.ActiveView?.Document is null) {
				return false;
			}

			if(applicationData.ActiveUIDocument.ActiveView.Document.IsFamilyDocument || RevitCommentsApplication.ControlledApplication is null) {
				return false;
			}

			try {
				return !RevitCommentsApplication.ControlledApplication.GetDockablePane(RevitCommentsApplication.PaneId).IsShown();
			}
			catch {
			}

			return true;
		}
	}
}
