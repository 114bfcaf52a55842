#pragma warning disable
#nullable disable

internal enum TypeKind {
    Class = 0,
    Enum = 1,
}
