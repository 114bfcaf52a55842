// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
/// <summary>Walks a view of a model and hands its nodes to an export context.</summary>
public class CustomExporter : IDisposable
{
    private readonly Document document;
    private readonly IExportContext context;

    public CustomExporter(Document document, IExportContext context)
    {
        this.document = document;
        this.context = context;
    }

    public bool IncludeGeometricObjects { get; set; }

    public bool ShouldStopOnError { get; set; }

    /// <summary>Walks the view: its elements that have geometry and are not hidden in it, unless the
    /// context skips the view.</summary>
    public void Export(View view)
    {
        if (!context.Start())
            return;
        if (context.OnViewBegin(new ViewNode()) != RenderNodeAction.Skip)
        {
            foreach (Element element in new System.Collections.Generic.List<Element>(document.GetElements()))
            {
                if (element.get_Geometry(null) == null || !view.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, element.Id))
                    continue;
                context.OnElementBegin(element.Id);
                context.OnElementEnd(element.Id);
            }
            context.OnViewEnd(view.Id);
        }
        context.Finish();
    }

    public void Dispose()
    {
    }
}
}
