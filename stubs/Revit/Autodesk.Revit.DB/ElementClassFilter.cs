// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ElementClassFilter : ElementFilter
{
    private readonly System.Type type;

    public ElementClassFilter(System.Type type)
    {
        this.type = type;
    }

    public override bool PassesFilter(Element element) => type.IsInstanceOfType(element);
}
}
