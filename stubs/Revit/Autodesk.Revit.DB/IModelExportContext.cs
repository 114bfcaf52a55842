// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>An export context that also receives the model's curves, lines, points and texts.</summary>
public interface IModelExportContext : IExportContext
{
    RenderNodeAction OnCurve(CurveNode node);

    RenderNodeAction OnPolyline(PolylineNode node);

    void OnLineSegment(LineSegment segment);

    void OnPolylineSegments(PolylineSegments segments);

    void OnText(TextNode node);

    RenderNodeAction OnPoint(PointNode node);
}
}
