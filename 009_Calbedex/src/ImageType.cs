/// <summary>
/// Format of a comment's location image.
/// </summary>
public enum ImageType
{
    Png,
}
