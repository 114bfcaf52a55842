/*
 * One model's name, code, items and owner, plus active, hidden, locked and deleted flags.
 */
using System.Collections.Generic;

internal sealed class ModelRecord
{
    public string Name;
    public List<ModelItem> Items;
    public bool IsActive;
    public bool IsHidden;
    public ModelOwner Owner;
    public string Code;
    public bool IsLocked;
    public bool IsDeleted;
}
