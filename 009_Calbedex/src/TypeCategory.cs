/// <summary>
/// The kind of a described type.
/// </summary>
public enum TypeCategory
{
    Object,
    Enum,
    Collection,
    Method
}
