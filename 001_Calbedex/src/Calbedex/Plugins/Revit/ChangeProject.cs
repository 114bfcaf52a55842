#region Namespaces
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
#endregion

namespace Calbedex.Plugins.Revit
{
	/// <summary>
	/// This class represents the plugin that the user can invoke from
	/// the Revit user interface
	/// </summary>

	[Regeneration( RegenerationOption.Manual )]
	[Transaction( TransactionMode.Manual )]
	public class ChangeProject : IExternalCommand
	{
		public const string CHANGEPROJECT_CLASSNAME = "Calbedex.Plugins.Revit.ChangeProject";
		public const string CHANGEPROJECT_TOOLTIP = "Change the current box project";

		/// <summary>
		/// The project switch runs elsewhere through the dispatched request; this command only
		/// queues it and always reports success.
		/// </summary>
		public Result Execute(
				ExternalCommandData commandData,
				ref string message,
				ElementSet elements )
    {
      SessionPlugin.Dispatch(new ChangeProjectRequest());

      return Result.Succeeded;
		}
	}
}
