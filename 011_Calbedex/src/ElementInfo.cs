/*
 * Plain record of a titled element with child items, enabled and visible flags, a parent item and
 * a description.
 */
using System.Collections.Generic;

internal sealed class ElementInfo
{
    public string Title;
    public List<apm> Items;
    public bool IsEnabled;
    public bool IsVisible;
    public apm Parent;
    public string Description;
}
