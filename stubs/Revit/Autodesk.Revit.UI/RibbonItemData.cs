// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public abstract class RibbonItemData
{
    protected RibbonItemData(string name)
    {
        Name = name;
    }

    public string Name { get; }

    public string ToolTip { get; set; }
}
}
