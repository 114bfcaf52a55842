// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class LogicalOrFilter : ElementFilter
{
    private readonly ElementFilter first;
    private readonly ElementFilter second;

    public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2)
    {
        first = filter1;
        second = filter2;
    }

    public override bool PassesFilter(Element element) => first.PassesFilter(element) || second.PassesFilter(element);
}
}
