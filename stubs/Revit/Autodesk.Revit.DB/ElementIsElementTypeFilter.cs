// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>Passes element types (true) or the elements that are not types (false).</summary>
public class ElementIsElementTypeFilter : ElementFilter
{
    private readonly bool inverted;

    public ElementIsElementTypeFilter(bool inverted)
    {
        this.inverted = inverted;
    }

    public override bool PassesFilter(Element element) => (element is ViewFamilyType) != inverted;
}
}
