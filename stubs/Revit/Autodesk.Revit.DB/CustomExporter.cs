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

    /// <summary>The stand-in's view holds no elements: the walk starts and finishes.</summary>
    public void Export(View view)
    {
        if (context.Start())
        {
            context.Finish();
        }
    }

    public void Dispose()
    {
    }
}
}
