// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
public class RibbonPanel
{
    private readonly List<RibbonItem> items = new List<RibbonItem>();

    internal RibbonPanel(string name)
    {
        Name = name;
    }

    public string Name { get; }

    public RibbonItem AddItem(RibbonItemData itemData)
    {
        PushButton button = new PushButton((PushButtonData)itemData);
        items.Add(button);
        return button;
    }

    public IList<RibbonItem> GetItems() => items.AsReadOnly();
}
}
