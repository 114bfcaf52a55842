namespace Calbedex.Plugins.Core.Comments.Models;

/// <summary>
/// Four components, as the viewer sends a plane (normal and distance) with a view location.
/// </summary>
internal struct Vector4
{
    public float X;
    public float Y;
    public float Z;
    public float W;
}
