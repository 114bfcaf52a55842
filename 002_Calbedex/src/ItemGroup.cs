#pragma warning disable
#nullable disable

internal sealed class ItemGroup {
    public string Title;
    public System.Collections.Generic.List<GroupItem> Items;
    public bool IsEnabled;
    public bool IsVisible;
    public GroupItem SelectedItem;
    public string Note;
}
