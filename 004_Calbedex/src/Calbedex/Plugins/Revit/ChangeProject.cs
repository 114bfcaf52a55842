/*
 * Change Box Project command: it launches a ViewRegistry through CommandLauncher and always
 * reports success to Revit. Its availability rule enables the button only when the dialog host has
 * a current project.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ChangeProject : IExternalCommand
    {
        /// <summary>
        /// Full type name of this command, matching the string Revit uses to create it from the
        /// ribbon.
        /// </summary>
        public const string CHANGEPROJECT_CLASSNAME = "Calbedex.Plugins.Revit.ChangeProject";
        public const string CHANGEPROJECT_TOOLTIP = "Change the current box project";

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            CommandLauncher.Launch(new ViewRegistry());
            return Result.Succeeded;
        }
    }

    public class ChangeProjectAvailability : IExternalCommandAvailability
    {
        public const string CHANGEPROJECT_AVAILABILITY_NAME = "Calbedex.Plugins.Revit.ChangeProjectAvailability";

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return Dialogs.GetHost().GetCurrentProject() != null;
        }
    }
}
