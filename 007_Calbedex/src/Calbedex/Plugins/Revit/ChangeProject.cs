/*
 * Command that calls ServiceSyncTask.Run on a new ServiceHost and returns Succeeded once that call
 * returns. It neither reads nor changes the Revit document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class ChangeProject : IExternalCommand
	{
		public const string CHANGEPROJECT_CLASSNAME = "Calbedex.Plugins.Revit.ChangeProject";
		public const string CHANGEPROJECT_TOOLTIP = "Change the current box project";

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			ServiceSyncTask.Run(new ServiceHost());
			return Result.Succeeded;
		}
	}
}
