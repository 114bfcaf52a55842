/*
 * Enables the model validation command only while ApplicationHost reports it is not running; the
 * constant matches this class's full name.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Calbedex.Plugins.Revit
{
    public class ModelValidationAvailability : IExternalCommandAvailability
    {
        public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return !ApplicationHost.isRunning;
        }
    }
}
