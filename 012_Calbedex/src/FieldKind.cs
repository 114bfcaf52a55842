/// <summary>
/// Field data kinds; default(FieldKind) is Unknown, and Folder is the highest value.
/// </summary>
public enum FieldKind
{
    Unknown = 0,
    Text = 1,
    Date = 2,
    List = 3,
    Folder = 4
}
