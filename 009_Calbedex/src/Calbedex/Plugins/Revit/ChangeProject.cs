/*
 * Runs project selection through SessionController with a new ClientServiceHost and always reports
 * success; the tooltip constant is used by the ribbon button App builds for this command.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit {
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class ChangeProject : IExternalCommand {
		public const string CHANGEPROJECT_CLASSNAME = "Calbedex.Plugins.Revit.ChangeProject";
		public const string CHANGEPROJECT_TOOLTIP = "Change the current box project";

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
			SessionController.SelectProject(new ClientServiceHost());
			return Result.Succeeded;
		}
	}
}
