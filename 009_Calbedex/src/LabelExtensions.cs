/// <summary>
/// Builds a descriptor's label: its name, plus a suffix when hidden, then wrapped in two further
/// strings when optional.
/// </summary>
internal static class LabelExtensions
{
    public static string ToLabel(this DataTypeDescriptor descriptor)
    {
        var name = descriptor.Name 
                   + (descriptor.IsHidden ? StringTable.Get(1874177514) : string.Empty);
        if (!descriptor.IsOptional)
        {
            return name;
        }

        return StringTable.Get(1874155307) + name + StringTable.Get(1874170361);
    }
}
