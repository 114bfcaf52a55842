// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>A set of views.</summary>
public class ViewSet : IEnumerable
{
    internal List<View> Items { get; } = new List<View>();

    public bool Insert(View item)
    {
        if (Items.Contains(item))
            return false;
        Items.Add(item);
        return true;
    }

    public IEnumerator GetEnumerator() => Items.GetEnumerator();
}
}
