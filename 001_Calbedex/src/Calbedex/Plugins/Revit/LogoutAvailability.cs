/*
 * Enables the logout command only while the store state reports a current user.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Calbedex.Plugins;

namespace Calbedex.Plugins.Revit
{
    /// <summary>
    /// Revit Plugin External Command Availabilty for Logout External command.
    /// </summary>
    public class LogoutAvailability : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication a, CategorySet b)
        {
            try
            {
                if (StoreGateway.GetCurrentState().GetCurrentUser() != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // If reading the current user throws, the command is left enabled rather than
                // hidden, so a failing lookup never disables logout.
                return true;
            }
        }
    }
}
