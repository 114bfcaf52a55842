// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Windows.Controls;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
/// <summary>A WPF control that shows a live preview of one view of a document.</summary>
public class PreviewControl : UserControl, IDisposable
{
    private Document document;

    private readonly ElementId viewId;

    public PreviewControl(Document document, ElementId viewId)
    {
        this.document = document;
        this.viewId = viewId;
    }

    public void Dispose()
    {
        document = null;
    }
}
}
