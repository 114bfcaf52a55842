// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
/// <summary>The host as a command sees it: the application, the active document and the UI events.</summary>
public class UIApplication
{
    public UIApplication(Application application)
    {
        Application = application;
    }

    public Application Application { get; }

    public UIDocument ActiveUIDocument { get; private set; }

    public event EventHandler<ViewActivatingEventArgs> ViewActivating;

    public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

    /// <summary>Opens the model file and makes it the active document.</summary>
    public UIDocument OpenAndActivateDocument(string fileName)
    {
        ActiveUIDocument = new UIDocument(this, Document.Open(Application, fileName));
        return ActiveUIDocument;
    }

    public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Get(id);
}
}
