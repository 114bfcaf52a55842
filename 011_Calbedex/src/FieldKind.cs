/// <summary>
/// Field kinds with Unknown as zero, so a default-initialised value reads as Unknown.
/// </summary>
public enum FieldKind
{
    Unknown = 0,
    Text = 1,
    Date = 2,
    List = 3,
    Folder = 4,
}
