/// <summary>
/// Where a type name is written, which decides how the code generator spells it.
/// </summary>
internal enum NameStyle
{
    None,
    Plain,
    Full,
    Qualified,
    Display,
    CamelCase,
    Declaration,
    Property,
    Parameter,
    ReturnValue,
    TypeArgument,
}
