/// <summary>
/// Projection of a comment's camera.
/// </summary>
public enum CameraProjection
{
    Perspective,
}
