using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit {
	/// <summary>
	/// Shows details about the current CALBEDEX user and project access: who is signed in, the
	/// current project and what the user may do in it. Signs in first when no one is.
	/// </summary>
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.ReadOnly)]
	public class Account : IExternalCommand {
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
			IViewHost session = AuthSession.ResolveSession(new ClientServiceHost());
			if(session == null) {
				return Result.Cancelled;
			}

			ProjectAccessor project = session.GetState();
			string projectName = project.HasSource() ? project.GetTitle() : "none selected";
			string access = project.HasTags() ? string.Join(", ", project.GetTags().Select(feature => feature.ToString())) : "none";
			TaskDialog.Show(Resources.AddIn_name, $"User: {session.GetDisplayName()} ({session.GetDescription()})\nProject: {projectName}\nAccess: {access}", TaskDialogCommonButtons.Ok);
			return Result.Succeeded;
		}
	}

	/// <summary>
	/// Always available, even with no document open, so the user can sign in and look at the
	/// account before opening a model.
	/// </summary>
	public class AccountAvailability : IExternalCommandAvailability {
		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => true;
	}
}
