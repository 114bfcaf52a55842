/*
 * Defines a read-only Revit external command that disconnects the message box service, plus an
 * availability check that enables it while credentials exist.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    [Transaction(TransactionMode.ReadOnly), Regeneration(RegenerationOption.Manual)]
    public class Logout : IExternalCommand
    {
        public Result Execute(
            ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            MessageBoxService.GetInfo().Disconnect();
            return Result.Succeeded;
        }
    }

    public class LogoutAvailability : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            try
            {
                return MessageBoxService.GetInfo().GetCredentials() != null;
            }
            catch
            {
                // If reading the credentials throws, the command stays available rather than being
                // disabled.
                return true;
            }
        }
    }
}
