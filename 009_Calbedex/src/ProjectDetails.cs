using System.Collections.Generic;

internal sealed class ProjectDetails
{
    public string Name;
    public List<ItemInfo> Items;
    public bool IsActive;
    public bool IsPublic;
    public DataTypeDescriptor Settings;
    public string Owner;
    public bool IsLocked;
    public bool IsDeleted;
}
