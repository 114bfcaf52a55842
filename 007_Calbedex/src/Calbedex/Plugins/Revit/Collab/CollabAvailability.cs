/*
 * Reports the command as available in every state Revit asks about, ignoring both the application
 * and the selection.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit.Collab
{
	public class CollabAvailability : IExternalCommandAvailability
	{
		public const string CLASS_NAME = "Calbedex.Plugins.Revit.Collab.CollabAvailability";

		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			return true;
		}
	}
}
