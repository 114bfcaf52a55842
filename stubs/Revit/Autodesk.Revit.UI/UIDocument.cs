// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
public class UIDocument
{
    private View activeView;

    internal UIDocument(UIApplication application, Document document)
    {
        Application = application;
        Document = document;
        activeView = document.ActiveView;
    }

    public UIApplication Application { get; }

    public Document Document { get; }

    public Selection.Selection Selection { get; } = new Selection.Selection();

    public View ActiveView
    {
        get => activeView;
        set => activeView = value;
    }

    public View ActiveGraphicalView => activeView;

    private UIView openView;

    /// <summary>The window of the active view; it stays the same window while that view is active.</summary>
    public IList<UIView> GetOpenUIViews()
    {
        if (openView == null || openView.ViewId != activeView.Id)
            openView = new UIView(activeView.Id);
        return new List<UIView> { openView };
    }

    public void RequestViewChange(View view)
    {
        activeView = view;
    }

    /// <summary>Zooms the view to the elements; with no window here, nothing changes.</summary>
    public void ShowElements(ICollection<ElementId> elementIds)
    {
    }

    public void ShowElements(ElementId elementId)
    {
    }

    /// <summary>Redraws the active view; with no window here, nothing changes.</summary>
    public void RefreshActiveView()
    {
    }
}
}
