// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public abstract class RibbonItem
{
    protected RibbonItem(RibbonItemData data)
    {
        Name = data.Name;
        ToolTip = data.ToolTip;
    }

    public string Name { get; }

    public string ToolTip { get; set; }
}
}
