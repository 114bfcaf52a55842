namespace Calbedex.Plugins.Core.Comments.Models
{
    /// <summary>How the comment's camera projects the model.</summary>
    public enum CameraProjection
    {
        Orthographic,
        Perspective
    }
}
