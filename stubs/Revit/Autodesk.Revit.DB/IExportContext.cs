// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>Receives the nodes of a model walk (CustomExporter).</summary>
public interface IExportContext
{
    bool Start();

    void Finish();

    RenderNodeAction OnViewBegin(ViewNode node);

    void OnViewEnd(ElementId elementId);

    RenderNodeAction OnElementBegin(ElementId elementId);

    void OnElementEnd(ElementId elementId);
}
}
