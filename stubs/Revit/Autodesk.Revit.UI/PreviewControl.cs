// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Windows.Controls;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
/// <summary>The WPF control that shows a live preview of one view of a document; the stand-in's is empty.</summary>
public class PreviewControl : UserControl, IDisposable
{
    public PreviewControl(Document document, ElementId viewId)
    {
    }

    public void Dispose()
    {
    }
}
}
