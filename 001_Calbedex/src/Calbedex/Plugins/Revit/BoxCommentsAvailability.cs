#region Namespaces
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit.Comments;
#endregion

namespace Calbedex.Plugins.Revit
{
  /// <summary>
	/// This class allows you to register a method that can be used to
	/// determine if the button to initiate the command should be visible.
	/// </summary>
	public class BoxCommentsAvailability : IExternalCommandAvailability
	{
    public const string CLASS_NAME = "Calbedex.Plugins.Revit.BoxCommentsAvailability";

    public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
      // Without an open project document there is nothing to comment on, so the button stays
      // hidden.
      if (applicationData.ActiveUIDocument?.ActiveView?.Document == null)
        return false;
      if (applicationData.ActiveUIDocument.ActiveView.Document.IsFamilyDocument)
				return false;
      // The button is offered only while the comments pane is not shown; if the pane state cannot
      // be read, it stays available.
      if (CommentsApplication.ControlledApplication != null)
			{
			  try
			    {
			      bool show = !CommentsApplication.ControlledApplication.GetDockablePane(CommentsApplication.DockPaneId).IsShown();
			      return show;
			    }
			    catch { }

			  return true;
      }
      // Before the application has been started there is no pane to open.
      return false;
	  }
	}
}
