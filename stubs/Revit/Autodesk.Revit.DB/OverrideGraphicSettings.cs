// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A view's graphic overrides of an element, category or filter: the stand-in's views set none.</summary>
public class OverrideGraphicSettings
{
    public Color ProjectionLineColor { get; } = Color.InvalidColorValue;

    public Color SurfaceForegroundPatternColor { get; } = Color.InvalidColorValue;

    public Color SurfaceBackgroundPatternColor { get; } = Color.InvalidColorValue;

    public ElementId SurfaceForegroundPatternId { get; } = ElementId.InvalidElementId;

    public ElementId SurfaceBackgroundPatternId { get; } = ElementId.InvalidElementId;

    public bool IsSurfaceForegroundPatternVisible { get; } = true;

    public bool IsSurfaceBackgroundPatternVisible { get; } = true;

    public int Transparency { get; }

    public bool IsValidObject => true;
}
}
