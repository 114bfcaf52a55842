#pragma warning disable
#nullable disable

internal sealed class RoomRecord {
    public string Name;
    public string Code;
    public string Level;
    public string Number;
    public string Department;
    public string Category;
    public string Notes;
}
