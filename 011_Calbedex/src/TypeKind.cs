/// <summary>
/// Distinguishes a class from an enum, with Class as the default zero.
/// </summary>
internal enum TypeKind
{
    Class = 0,
    Enum = 1,
}
