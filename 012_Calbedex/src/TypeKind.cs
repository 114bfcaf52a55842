/// <summary>
/// Type kinds: Class is zero and Enum is one.
/// </summary>
internal enum TypeKind
{
    Class = 0,
    Enum = 1
}
