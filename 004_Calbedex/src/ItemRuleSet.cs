/// <summary>
/// Helpers for item records: IsDefaultItem is true only for a parentless record at index zero, and
/// FormatLabel wraps the record's name in two fixed strings.
/// </summary>
internal sealed class ItemRuleSet : ItemSetBase<ItemRecord>
{
    internal static bool IsDefaultItem(ItemRecord item)
    {
        if (item.Parent != null)
        {
            return false;
        }
        return item.Index == 0;
    }

    internal static string FormatLabel(ItemRecord item)
    {
        return StringTable.Get(-1170384278) + item.Name + StringTable.Get(-1170384267);
    }
}
