// Stand-in for Revit's API: only the members that the add-in calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
public class UIDocument
{
    internal UIDocument(UIApplication application, Document document)
    {
        Application = application;
        Document = document;
    }

    public UIApplication Application { get; }

    public Document Document { get; }

    public View ActiveView => Document.ActiveView;
}
}
