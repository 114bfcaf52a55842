/*
 * Availability rule that enables its button in every context, with or without an open document;
 * App uses it for both the Collab and Information buttons.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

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
