/// <summary>
/// The kind of a building level.
/// </summary>
public enum LevelKind
{
    Unknown,
    Invalid,
    Normal,
    Model,
    Created,
    Custom,
    CrawlSpace,
    Mezzanin,
    Parterre,
    InsertedStorey,
    TopStorey
}
