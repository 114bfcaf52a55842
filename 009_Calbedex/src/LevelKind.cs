/// <summary>
/// Use of a level (as the platform's level usage types) and where a level row came from (model, created, custom); Unknown is 0, the value of an unset field.
/// </summary>
public enum LevelKind
{
    Unknown,
    Invalid,
    Normal,
    InsertedStorey,
    TopStorey,
    Mezzanin,
    CrawlSpace,
    Parterre,
    Created,
    Custom,
    Model,
}
