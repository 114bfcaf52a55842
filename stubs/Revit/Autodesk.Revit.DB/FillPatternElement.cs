// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class FillPatternElement : Element
{
    public FillPatternElement(Document document, ElementId id)
        : base(document, id)
    {
    }

    public FillPattern Pattern { get; } = new FillPattern();

    public FillPattern GetFillPattern() => Pattern;
}
}
