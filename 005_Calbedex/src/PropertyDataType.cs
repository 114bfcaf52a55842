/// <summary>
/// Property value types; zero is Unknown, so an unset value reads as Unknown.
/// </summary>
public enum PropertyDataType
{
    Unknown = 0,
    Text = 1,
    Date = 2,
    List = 3,
    Folder = 4,
}
