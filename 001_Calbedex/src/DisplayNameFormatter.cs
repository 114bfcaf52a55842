/// <summary>
/// Builds a parameter's display text from its name, appending a resolved suffix when nullable and
/// wrapping the result in resolved delimiters when optional.
/// </summary>
internal static class DisplayNameFormatter
{
    public static string FormatDisplayName(this DataTypeDescriptor a)
    {
        string name = a.ParamName + (a.IsNullable ? StringResolver.Resolve(539552391) : string.Empty);

        if (!a.IsOptional)
            return name;

        return StringResolver.Resolve(539500314) + name + StringResolver.Resolve(539547273);
    }
}
