/*
 * Keeps the collaboration button enabled in every state, whatever is open or selected; CLASS_NAME
 * is built the same way as the availability class name App sets on that button.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using static Calbedex.Resources;

namespace Calbedex.Plugins.Revit.Collab {
	public class CollabAvailability : IExternalCommandAvailability {
		public const string CLASS_NAME = $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(Collab)}.{nameof(CollabAvailability)}";
		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => true;
	}
}
