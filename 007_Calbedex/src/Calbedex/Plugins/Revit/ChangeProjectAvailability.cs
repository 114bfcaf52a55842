/*
 * Enables the change-project command only while the dialog service info reports an active box.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
	public class ChangeProjectAvailability : IExternalCommandAvailability
	{
		public const string CHANGEPROJECT_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ChangeProjectAvailability";

		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			return DialogServiceProxy.GetServiceInfo().GetActiveBox() != null;
		}
	}
}
