/// <summary>
/// Holds items of one type split into three lists: primary, secondary and archived.
/// </summary>
internal sealed class GroupedItems<T> {
    public System.Collections.Generic.List<T> Primary;

    public System.Collections.Generic.List<T> Secondary;

    public System.Collections.Generic.List<T> Archived;
}
