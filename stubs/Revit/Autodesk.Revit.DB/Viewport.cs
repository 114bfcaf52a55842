// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A view placed on a sheet, in its box on the sheet (feet).</summary>
public class Viewport : Element
{
    private readonly Outline boxOutline;

    public Viewport(Document document, ElementId id, ElementId viewId, Outline boxOutline)
        : base(document, id)
    {
        ViewId = viewId;
        this.boxOutline = boxOutline;
    }

    public ElementId ViewId { get; }

    public ViewportRotation Rotation { get; }

    public Outline GetBoxOutline() => boxOutline;
}
}
