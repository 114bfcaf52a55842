internal enum ItemKind
{
    Class = 0,
    Enum = 1
}
