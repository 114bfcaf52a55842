/*
 * Enables the change-project button only while the message box service's info reports a current
 * project; its name constant equals the availability class name App sets on that button.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit {
    public class ChangeProjectAvailability : IExternalCommandAvailability {
        public const string CHANGEPROJECT_AVAILABILITY_NAME = $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(ChangeProjectAvailability)}";
		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => MessageBoxService.GetInfo().GetCurrentProject() != null;
	}
}
