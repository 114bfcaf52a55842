namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>The file format of a comment's screenshot.</summary>
    public enum ImageType
    {
        Png,
        Jpeg
    }
}
