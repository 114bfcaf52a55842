using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Calbedex.Plugins;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    /// Revit Plugin External Command Availabilty for Model Validation and Model Validation (Custom).
    /// Note: Uses inverse logic for better readability in external command
    /// </summary>
    public class ModelValidationAvailability : IExternalCommandAvailability
    {
        /// <summary>
        /// Name the ribbon uses to bind this availability class to its commands.
        /// </summary>
        public const string MODELVALIDATION_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ModelValidationAvailability";

        /// <summary>
        /// Enabled only while the add-in is not running, so a validation cannot start during
        /// another run.
        /// </summary>
        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {            
            return !RevitAddIn.IsRunning;
        }
    }
}
