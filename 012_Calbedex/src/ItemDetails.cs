/*
 * Item data: title, TypeHolder children and parent, lock and hide flags, description.
 */
using System.Collections.Generic;
internal sealed class ItemDetails
{
    public string Title;
    public List<TypeHolder> Children;
    public bool IsLocked;
    public bool IsHidden;
    public TypeHolder Parent;
    public string Description;
}
