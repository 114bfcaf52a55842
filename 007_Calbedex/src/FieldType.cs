/// <summary>
/// Field kinds in which Unknown is 0, so an unset field reads as Unknown.
/// </summary>
public enum FieldType {
    Unknown,
    Text,
    Date,
    List,
    Folder,
}
