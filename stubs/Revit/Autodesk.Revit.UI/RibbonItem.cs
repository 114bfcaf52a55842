// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public abstract class RibbonItem
{
    protected RibbonItem(RibbonItemData data)
    {
        Name = data.Name;
    }

    public string Name { get; }
}
}
