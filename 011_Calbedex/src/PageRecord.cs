/*
 * Page node with a title, child items, expanded, selected, hidden and locked flags, an owner and a
 * description.
 */
using System.Collections.Generic;

internal sealed class PageRecord
{
    public string Title;
    public List<afu> Children;
    public bool IsExpanded;
    public bool IsSelected;
    public gs Owner;
    public string Description;
    public bool IsHidden;
    public bool IsLocked;
}
