// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A view's graphic overrides of an element, category or filter: none set until given.</summary>
public class OverrideGraphicSettings
{
    public Color ProjectionLineColor { get; set; } = Color.InvalidColorValue;

    public Color SurfaceForegroundPatternColor { get; set; } = Color.InvalidColorValue;

    public Color SurfaceBackgroundPatternColor { get; set; } = Color.InvalidColorValue;

    public ElementId SurfaceForegroundPatternId { get; set; } = ElementId.InvalidElementId;

    public ElementId SurfaceBackgroundPatternId { get; set; } = ElementId.InvalidElementId;

    public bool IsSurfaceForegroundPatternVisible { get; set; } = true;

    public bool IsSurfaceBackgroundPatternVisible { get; set; } = true;

    public int Transparency { get; set; }

    public bool IsValidObject => true;
}
}
