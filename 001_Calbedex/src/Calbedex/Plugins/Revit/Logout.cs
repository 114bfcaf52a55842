/*
 * Ribbon command that logs the current plugin user out through the shared store state and reports
 * success; an exception thrown while logging out propagates out of Execute.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Calbedex.Plugins;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    /// Revit Plugin External Command to logout of the plugin
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.ReadOnly)]
    public class Logout : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Result result = Result.Succeeded;

            StoreGateway.GetCurrentState().LogoutCurrentUser();

            return result;
        }
    }
}
